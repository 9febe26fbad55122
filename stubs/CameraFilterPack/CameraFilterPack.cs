// Stand-in for the Camera Filter Pack image effects used by the game (components with their settings only).
using UnityEngine;

public class CameraFilterPack_Blur_Focus : MonoBehaviour { }

public class CameraFilterPack_Color_GrayScale : MonoBehaviour
{
    /// <summary>0 = original colours, 1 = fully grey.</summary>
    public float _Fade = 1f;
}

public class CameraFilterPack_FX_Glitch3 : MonoBehaviour { }
