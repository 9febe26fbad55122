using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The HUD's nitro button: the player's car burns nitro while the button is held down.
/// </summary>
public class NitroButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public void OnPointerDown(PointerEventData eventData)
    {
        CarDamageManager.Instance.Nitro = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        CarDamageManager.Instance.Nitro = false;
    }
}
