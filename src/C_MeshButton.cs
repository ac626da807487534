/*
 * Places one on-screen button and removes it again. CreateButton stores the row count and slot
 * index, takes the main camera and calls SetPositionAndSize, which works out a screen anchor from
 * the orientation and centre flags. It then adds a percentage offset, or an even vertical slot
 * when ScreenAdaption is set, and turns the point into a world position just past the near clip
 * plane. The button is then instantiated under the parent, given ButtonFunktion, rotated and
 * scaled. A button with AllowedToUse false is faded and covered by a locked overlay. DestroyButton
 * removes both objects.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

[System.Serializable]

public class C_MeshButton
{
    public bool AllowedToUse;
    public string ButtonFunktion;
    public GameObject Button;
    public bool CenterHorizontal = false;
    public bool CenterVertical = false;
    public bool OrientierungRechts = false;
    public bool OrientierungUnten = false;
    public bool ScreenAdaption = false;
    public Vector2 ButtonPosition = Vector2.zero;
    public Vector2 RealButtonPosition;
    /// <summary>
    /// Euler angles applied as local rotation to both the button and the overlay.
    /// </summary>
    private Vector3 LookDirection = new Vector3(0, 180, 0);
    private Vector3 CreateButtonPosition;
    /// <summary>
    /// Set to +1 or -1 so the percentage offset moves away from the chosen screen edge, towards the
    /// inside of the screen.
    /// </summary>
    private int DirectionMultiplikatorX;
    private int DirectionMultiplikatorY;
    private int BaseXPosition;
    private int BaseYPosition;
    private GameObject TransferButton;
    private GameObject LockedButtonOverlay;

    /// <summary>
    /// Copied from CreateButton's Divisor; it is only read when ScreenAdaption is set, where a
    /// value of 0 makes the integer division throw.
    /// </summary>
    private int ButtonsPerRow;
    private int ButtonPositionInRow;
    private int FreeSpace;
    private int RealScreenHeight;
    private Vector3 NewScale;
    private Camera MainCamera;
    /// <summary>
    /// Unity screen space starts at the bottom left, so a base Y of Screen.height is the top edge.
    /// For example, on an 800 pixel wide screen with OrientierungRechts set and ButtonPosition.x of
    /// 10, x is 800 - 800 * 0.1 = 720.
    /// </summary>
    private void SetPositionAndSize()
    {
        if (OrientierungRechts == true)
        {
            BaseXPosition = Screen.width;
            DirectionMultiplikatorX = -1;
        }
        else if (OrientierungRechts == false)
        {
            BaseXPosition = 0;
            DirectionMultiplikatorX = 1;
        }
        if (OrientierungUnten == true)
        {
            BaseYPosition = 0;
            DirectionMultiplikatorY = 1;
        }
        else if (OrientierungUnten == false)
        {
            BaseYPosition = Screen.height;
            DirectionMultiplikatorY = -1;
        }
        // The centre checks come after the orientation checks, so they override them and also
        // clear the orientation flags.
        if (CenterHorizontal == true)
        {
            BaseXPosition = Screen.width / 2;
            DirectionMultiplikatorX = 1;
            OrientierungRechts = false;
        }
        if (CenterVertical == true)
        {
            BaseYPosition = Screen.height / 2;
            DirectionMultiplikatorY = -1;
            OrientierungUnten = false;
        }
        // Scale follows the orthographic size: a size of 26 gives 1 + 0.225 = 1.225, which
        // CreateButton reduces to about 1.164.
        float ScaleValue = (MainCamera.orthographicSize / 26) + (MainCamera.orthographicSize / 26) * 0.225f;
        NewScale = new Vector3(ScaleValue, ScaleValue, ScaleValue);

        if (ScreenAdaption == true)
        {
            // The bottom 10% is kept free. With a height of 1000, FreeSpace is 100,
            // RealScreenHeight is 900 and ButtonsPerRow 3 gives 300-pixel slots. Slot 1 then lies
            // 150 + 300 + 100 = 550 below the top, at y = 450. The int division truncates, so 1000
            // / 3 gives 333.
            FreeSpace = (int)(Screen.height * 0.1f);
            RealScreenHeight = Screen.height - FreeSpace;
            RealButtonPosition.x = BaseXPosition + Screen.width * (ButtonPosition.x / 100) * DirectionMultiplikatorX;
            RealButtonPosition.y = BaseYPosition + ((RealScreenHeight / ButtonsPerRow * 0.5f) + (RealScreenHeight / ButtonsPerRow) * ButtonPositionInRow + FreeSpace) * DirectionMultiplikatorY;
        }
        else
        {
            RealButtonPosition.x = BaseXPosition + Screen.width * (ButtonPosition.x / 100) * DirectionMultiplikatorX;
            RealButtonPosition.y = BaseYPosition + Screen.height * (ButtonPosition.y / 100) * DirectionMultiplikatorY;
        }
        // The Z of nearClipPlane + 0.2 puts the button just in front of the camera's near plane,
        // so it is not clipped.
        CreateButtonPosition = MainCamera.ScreenToWorldPoint(new Vector3(RealButtonPosition.x, RealButtonPosition.y, MainCamera.nearClipPlane + 0.2f));

    }
    public void CreateButton(GameObject Parent,int Divisor, int PositionNumber, GameObject LockedbuttonPrefab)
    {
        ButtonsPerRow = Divisor;
        ButtonPositionInRow = PositionNumber;
        // SetPositionAndSize reads MainCamera, so the camera must be assigned before that call.
        MainCamera = Camera.main;
        SetPositionAndSize();
        TransferButton = (GameObject)UnityEngine.Object.Instantiate(Button, CreateButtonPosition, Quaternion.identity);
        // The button prefab must carry a C_ButtonAttribute component, or this line throws.
        TransferButton.GetComponent<C_ButtonAttribute>().ButtonFunktion = ButtonFunktion;
        TransferButton.transform.parent = Parent.transform;
        TransferButton.transform.localEulerAngles = LookDirection;
        TransferButton.transform.localScale = NewScale * 0.95f;
        if (AllowedToUse == false)
        {
            TransferButton.tag = "DisabledButton";
            // Only the alpha changes, to a fixed 0.5; the RGB values are kept from the current
            // material colour.
            TransferButton.GetComponent<MeshRenderer>().material.color = new Color(TransferButton.renderer.material.color.r, TransferButton.renderer.material.color.g, TransferButton.renderer.material.color.b, 0.5f);
            // The overlay is placed 0.1 lower in world Z than the button and gets the same
            // rotation and scale.
            CreateButtonPosition = new Vector3 (CreateButtonPosition.x,CreateButtonPosition.y,CreateButtonPosition.z - 0.1f);
            LockedButtonOverlay = (GameObject)UnityEngine.Object.Instantiate(LockedbuttonPrefab, CreateButtonPosition, Quaternion.identity);
            LockedButtonOverlay.transform.parent = Parent.transform;
            LockedButtonOverlay.transform.localEulerAngles = LookDirection;
            LockedButtonOverlay.transform.localScale = TransferButton.transform.localScale;
        }
    }
    public void DestroyButton()
    {
        UnityEngine.Object.DestroyImmediate(TransferButton);
        // The overlay only exists for locked buttons, so it is tested first.
        if (LockedButtonOverlay)
        {
            UnityEngine.Object.DestroyImmediate(LockedButtonOverlay);
        }
    }
}
