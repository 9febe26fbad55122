/*
 * Handles the saucer beam's trigger contacts. An entering collider whose transform or any ancestor
 * has the saucer's player tag reports a collision and switches the saucer to Catched. Staying
 * inside turns on a half-second camera glitch. Leaving during a catch releases after a re-check.
 * cTag is a scratch flag: CheckOnTag only sets it, and each caller clears it after use.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Beam trigger under the saucer. It catches the player only while the saucer chases, or while
/// it is Free. It releases the player one second after they leave.
/// </summary>
public class UFOCatchPlayer : MonoBehaviour
{
    public Material defaultMaterial;
    public Material newMaterial;
    private UFOFollowPlayer _followPlayer;
    private bool cTag;
    private CameraFilterPack_FX_Glitch3 _glitch;

    // Use this for initialization
    private void Start()
    {
        _followPlayer = GetComponentInParent<UFOFollowPlayer>();
        _glitch = Camera.main.GetComponent<CameraFilterPack_FX_Glitch3>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (_followPlayer.CurType != FlyType.Follow && _followPlayer.CurType != FlyType.Free)
        {
            return;
        }

        CheckOnTag(other.transform);

        if (cTag)
        {
            // The current tag of this object is passed to the collision action, then replaced, so
            // later catches report "Collided".
            CarDamageManager.Instance.ActionOnCollision(tag);
            tag = "Collided";
            _followPlayer.CatchPlayer(true);
        }
        cTag = false;
    }

    private void OnTriggerExit(Collider other)
    {
        if (_followPlayer.CurType == FlyType.Catched)
        {
             StartCoroutine(Wait(other));
        }
    }

    private void OnTriggerStay(Collider other)
    {
        CheckOnTag(other.transform);

        if (!cTag)
        {
            return;
        }
        cTag = false;

        // If a glitch is already on, it is not restarted, so only one DisableGlitch coroutine runs
        // at a time.
        if (_glitch.enabled)
        {
            return;
        }
        _glitch.enabled = true;

        StartCoroutine(DisableGlitch());
    }

    private IEnumerator DisableGlitch()
    {
        yield return new WaitForSeconds(0.5f);
        _glitch.enabled = false;
    }

    private IEnumerator Wait(Component other)
    {
        // After one second the collider is checked again; the release only happens if its
        // hierarchy still carries the player tag.
        yield return new WaitForSeconds(1);
        CheckOnTag(other.transform);

        if (cTag)
        {
            _followPlayer.CatchPlayer(false);
        }

        cTag = false;
    }

    private void CheckOnTag(Transform trObj)
    {
        // Walks up the parents until one matches the tag, which sets cTag, or the root is reached;
        // it never clears cTag.
        while (true)
        {
            if (trObj.CompareTag(_followPlayer.Tag))
            {
                cTag = true;
            }
            else if (trObj.parent != null)
            {
                trObj = trObj.parent;
                continue;
            }
            break;
        }
    }

    public void ChangeColor(bool red)
    {
        GetComponent<Renderer>().material = red ? newMaterial : defaultMaterial;
    }
}
