/*
 * Builds a route of points from startNode to endNode around obstacles. Initialize resets the
 * shared lists and takes the straight line when a raycast between the two ends hits nothing.
 * Otherwise it gathers waypoints, either from tagged children of obstacles met along the way (tag
 * "Support") or from every object carrying WaypointSystemTag, and then calls findPath. findPath
 * runs an A*-style search whose neighbours come lazily from FindChild by line of sight, and writes
 * the route into pathList, ordered from start to end.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Einheiten/Wegpunkt Master")]
public class WaypointMaster : MonoBehaviour {

	/// <summary>
	/// Search node: totalCost is costFromStart plus estimateToEnd, the straight distance to the
	/// goal, and creator is the predecessor used to rebuild the route. ID -1 marks a node not taken
	/// from the waypoint set, such as the search start or the empty result.
	/// </summary>
	private class Waypoint{
		public float totalCost = 0;
		public float costFromStart = 0;
		public float estimateToEnd = 0;
		
		public Vector3 Pos;
		
		public Waypoint creator = null;
		
		public int ID = -1;
		
		/// <summary>
		/// Visible neighbours, filled by FindChild on first expansion and reused afterwards, since
		/// findPath calls FindChild only while this list is empty.
		/// </summary>
		public List<Waypoint> childList = new List<Waypoint>();
	}

	/// <summary>
	/// Tag that marks waypoint objects; the value "Support" also switches Initialize to collecting
	/// waypoints along obstacles.
	/// </summary>
	public string WaypointSystemTag;
	
	public GameObject startNode;
	public GameObject endNode;

	/// <summary>
	/// Passed as the layer mask to every raycast, so only colliders on these layers count as
	/// blocking.
	/// </summary>
	public LayerMask LayerToIgnore;

	public bool drawPathLines = false;
	
	/// <summary>
	/// Result route, start position first and end position last; empty when no route was found.
	/// </summary>
	public List<Vector3> pathList;
	
	private List<Waypoint> waypointList;
	
	private List<Waypoint> openList;
	
	private List<Waypoint> closedList;
	
	/// <summary>
	/// Obstacles whose children were already added, so a repeated hit moves on to the next child
	/// instead of adding them again.
	/// </summary>
	private List<GameObject> AlreadyHitList;
	
	/// <summary>
	/// Next ID handed out by AddWaypointsFromChildren, keeping IDs distinct across obstacles.
	/// </summary>
	private int Index = 0;
	
	/// <summary>
	/// State of the Support walk kept across loop passes: the last hit, that object's transforms
	/// and the current position among them.
	/// </summary>
	private RaycastHit ParentHit;
	private Transform[] ChildrenTransforms;
	private int ChildrenTransformsIndex;
	
	/// <summary>
	/// Needs startNode and endNode to be set; it rebuilds all lists, so it can be called again for
	/// a fresh route.
	/// </summary>
	public void Initialize(){
		
		waypointList = new List<Waypoint>();
		openList = new List<Waypoint>();
		closedList = new List<Waypoint>();
		
		pathList = new List<Vector3>();
		AlreadyHitList = new List<GameObject>();
		Index = 0;
		
		
		
	Waypoint waypInst;
	
	Vector3 dir = endNode.transform.position - startNode.transform.position;
					dir.Normalize();
	if(!Physics.Raycast(startNode.transform.position, dir, Vector3.Distance(startNode.transform.position, endNode.transform.position), LayerToIgnore)){
		
		pathList.Add(startNode.transform.position);
		
		pathList.Add(endNode.transform.position);
		
	} else {
		
		
		if(WaypointSystemTag == "Support"){
		
			
			
		
				Vector3 w = startNode.transform.position;
				// Each pass that still hits something moves the probe point w to a marker beside
				// the hit object and aims again at the goal, until the ray from w is clear.
				while (Physics.Raycast (w, dir, out ParentHit, Vector3.Distance (w, endNode.transform.position), LayerToIgnore)) {
				
					if(AlreadyHitList.Contains(ParentHit.transform.gameObject) == false){
					
						// GetComponentsInChildren includes the hit object itself at index 0, so
						// the scan below stops at the first tagged transform, which may be the
						// object itself.
						ChildrenTransforms = ParentHit.transform.GetComponentsInChildren<Transform> ();
						ChildrenTransformsIndex = 0;					
						AlreadyHitList.Add (ParentHit.transform.gameObject);
						AddWaypointsFromChildren (ParentHit.transform);	
						
						while(ChildrenTransformsIndex < ChildrenTransforms.Length - 1 && ChildrenTransforms[ChildrenTransformsIndex].tag != WaypointSystemTag ){	
						
							ChildrenTransformsIndex++;
							// Only x and z come from the marker; w keeps its height, so the probe
							// rays stay level with the start.
							w = new Vector3(ChildrenTransforms[ChildrenTransformsIndex].position.x, w.y, ChildrenTransforms[ChildrenTransformsIndex].position.z);
							if(ChildrenTransformsIndex > ChildrenTransforms.Length - 1){
								w = ParentHit.transform.position;
								break;
							}
							
						}
						
						dir = endNode.transform.position - w;
						dir.Normalize();
					
					} else {
						
						// The same object was hit again, so try its next child marker, falling
						// back to the object's own position once the children run out, and
						// giving up once that position was tried as well.
						ChildrenTransformsIndex++;
						
						if(ChildrenTransformsIndex > ChildrenTransforms.Length){
							break;
						}
						if(ChildrenTransformsIndex > ChildrenTransforms.Length - 1){
							w = ParentHit.transform.position;
							ChildrenTransforms = ParentHit.transform.GetComponentsInChildren<Transform>(); 
						} else {
							
							w = new Vector3(ChildrenTransforms[ChildrenTransformsIndex].position.x, w.y, ChildrenTransforms[ChildrenTransformsIndex].position.z);
						}
					
						
						
						while(ChildrenTransformsIndex < ChildrenTransforms.Length - 1 && ChildrenTransforms[ChildrenTransformsIndex].tag != WaypointSystemTag ){		
							ChildrenTransformsIndex++;
							w = new Vector3(ChildrenTransforms[ChildrenTransformsIndex].position.x, w.y, ChildrenTransforms[ChildrenTransformsIndex].position.z);
							if(ChildrenTransformsIndex > ChildrenTransforms.Length - 1){
								w = ParentHit.transform.position;
								ChildrenTransforms = ParentHit.transform.GetComponentsInChildren<Transform> ();
								break;
							}
							
						}
						
						dir = endNode.transform.position - w;
						dir.Normalize();
					}
				}
				
		} else {
				
				// Every tagged object becomes a waypoint, with its array index as ID.
				GameObject[] WayPoints = GameObject.FindGameObjectsWithTag (WaypointSystemTag);				
				
				if(WayPoints != null){
				
					for(int i = 0; i < WayPoints.Length; i++){
						waypInst = new Waypoint();
						waypInst.Pos = WayPoints[i].transform.position;
						waypInst.ID = i;
						waypointList.Add (waypInst);
					}
				
				}
			
		}
				
			
		findPath(startNode.transform.position, endNode.transform.position);
		// Without a route the path stays empty; only the yaw is kept below so the unit stays upright.
		if(pathList.Count > 1){
		startNode.transform.LookAt(pathList[1]);
		startNode.transform.localEulerAngles = new Vector3(0,startNode.transform.localEulerAngles.y,0);
		}
		
	}
		
	}
	
	/// <summary>
	/// Adds each tagged transform under the parent, the parent included, as a waypoint with the
	/// next running ID.
	/// </summary>
	private void AddWaypointsFromChildren(Transform WaypointParent){
		Transform[] ChildrenTransforms = WaypointParent.GetComponentsInChildren<Transform>();
		
		foreach(Transform t in ChildrenTransforms){
			
			if(t.tag == WaypointSystemTag){
				
		Waypoint waypInst = new Waypoint();
				waypInst.Pos = t.position;
				waypInst.ID = Index;
				Index++;
				waypointList.Add (waypInst);
			}
		}
	}
	
	private void findPath(Vector3 startPosition, Vector3 endPosition){
		int resolved_path_is_good = -1;
		// Sentinel with ID -1; it keeps that ID when no expanded neighbour has a clear line to the
		// goal.
		Waypoint resolved_path = new Waypoint();
		
		// Clears the lists and every creator link first, so a new call never follows links left by
		// an earlier one.
		openList.Clear();
		
		closedList.Clear();
		
		pathList.Clear();
		
		foreach(Waypoint w in waypointList){
			w.creator = null;
		}
		
		
		Waypoint start = new Waypoint();
		
		// The start has no cost so far, so its total is the straight distance; for example, 10
		// units to the goal gives totalCost 10.
		start.estimateToEnd = Vector3.Distance(startPosition, endPosition);
		start.totalCost = start.estimateToEnd;
		start.Pos = startPosition;
		
		openList.Add (start);
		
		Vector3 dir = endPosition - startPosition;
					dir.Normalize();
					
		
		
			if(!Physics.Raycast(startPosition, dir, Vector3.Distance(startPosition, endPosition), LayerToIgnore)){
				pathList.Add (startPosition);
				pathList.Add (endPosition);
				resolved_path_is_good = 1;
			}
		
		if(resolved_path_is_good == -1){
		// Runs until every reachable node is closed, with no early exit, so the best goal-seeing
		// node of the whole search is used.
		while(openList.Count != 0){
			
			float x = openList[0].totalCost;
			int returned = 0;
			
			// Picks the lowest totalCost; the strict comparison keeps the earliest entry on ties.
			for(int i = 0; i < openList.Count; i++){
				if(openList[i].totalCost<x){
					x = openList[i].totalCost;
					returned = i;
				}
				
			}
				
				if(openList[returned].childList.Count == 0){
					FindChild(openList[returned]);
				}
				
			closedList.Add(openList[returned]);
			openList.RemoveAt(returned);
			
			
				// Neighbours of the node just closed; those already closed are matched by ID and
				// skipped.
				foreach(Waypoint waypInst in closedList[closedList.Count - 1].childList){
					int inList = 0;
					foreach(Waypoint w in closedList){
						if(waypInst.ID == w.ID){
							inList = 1;	
						}
					}
					
					
					if(inList == 0){
						
						foreach(Waypoint w in openList){
							if(waypInst.ID == w.ID){
								inList = 1;	
								
								float newMoveCost = Vector3.Distance(closedList[closedList.Count - 1].Pos, waypInst.Pos);
								
								// A cheaper way through the current node replaces the creator and
								// the costs.
								if(closedList[closedList.Count - 1].costFromStart + newMoveCost < waypInst.costFromStart){
									waypInst.creator = closedList[closedList.Count - 1];	
									waypInst.costFromStart = closedList[closedList.Count - 1].costFromStart + newMoveCost;
									waypInst.estimateToEnd = Vector3.Distance(waypInst.Pos, endPosition);
									waypInst.totalCost = waypInst.costFromStart + waypInst.estimateToEnd;
								}
							}
						}
						
						if(inList == 0){
							
								waypInst.creator = closedList[closedList.Count - 1];	
								// For example, a current costFromStart of 4 and a step of 3 give
								// 7; with 5 left to the goal, totalCost is 12.
								waypInst.costFromStart = closedList[closedList.Count - 1].costFromStart + Vector3.Distance(closedList[closedList.Count - 1].Pos, waypInst.Pos);
								waypInst.estimateToEnd = Vector3.Distance(waypInst.Pos, endPosition);
								waypInst.totalCost = waypInst.costFromStart + waypInst.estimateToEnd;
								
								openList.Add(waypInst);
						}
						
						dir = endPosition - waypInst.Pos;
						dir.Normalize();
						
							// A neighbour with a clear line to the goal ends a candidate route;
							// the one with the lowest totalCost is kept.
							if(!Physics.Raycast(waypInst.Pos, dir, Vector3.Distance(waypInst.Pos, endPosition), LayerToIgnore)){

								resolved_path_is_good = 1;
								if(resolved_path.ID == -1){
									resolved_path = waypInst;
									
								} else if(waypInst.totalCost < resolved_path.totalCost){
									resolved_path = waypInst;
								}
							}
					}	
				}
		}
		
		if(resolved_path.ID != -1){
			pathList.Add (endPosition);
			// Follows creator links back from the chosen node until it reaches a node positioned
			// at startPosition; the list is built end first and then reversed.
			for (Waypoint w = resolved_path; w.Pos !=startPosition; w = w.creator) {
				pathList.Add (w.Pos);
			}

			pathList.Add (startPosition);
			pathList.Reverse();
			
			resolved_path_is_good = 1;
				
		} else {
			resolved_path_is_good = 0;
			Debug.Log ("---------- resolved path is null for " + WaypointSystemTag + " ----------");
		}
			
		
		}
		
	}
	
	
	/// <summary>
	/// Rebuilds the neighbour list from every other waypoint whose ray hits nothing on the mask
	/// layers, at one raycast per waypoint.
	/// </summary>
	private void FindChild(Waypoint waypInst){
		waypInst.childList.Clear();
					
			foreach(Waypoint w in waypointList){
					
				if(w.ID !=	waypInst.ID ){
					Vector3 d = w.Pos - waypInst.Pos;
						d.Normalize();
						if(!Physics.Raycast(waypInst.Pos, d, Vector3.Distance(waypInst.Pos, w.Pos), LayerToIgnore)){
							waypInst.childList.Add (w);
						}	
				}
			}	
		
	}
}
