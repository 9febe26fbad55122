/*
 * Places four child planes from the parent RectTransform's size, then loops forever. Every 3
 * seconds it turns by _rotationSpeed over needTime seconds and changes which children are visible.
 */
using System.Collections;
using UnityEngine;

public class RotatePlane : MonoBehaviour
{
    [Header("Скорость поворота")]
    [SerializeField]
    private Vector3 _rotationSpeed = new Vector3(0f, 90f, 0f);

    [SerializeField]
    private float needTime = 0.3f;

    private int indexPlane;

    private void Start()
    {
        // The parent rect's width and height position this pivot and its four children; Start
        // needs at least four children.
        Vector2 sizeDelta = base.transform.parent.GetComponent<RectTransform>().sizeDelta;
        base.transform.localPosition = new Vector3(0f, 0f, sizeDelta.y / 2f);
        base.transform.GetChild(0).localPosition = new Vector3(0f, 0f, -sizeDelta.y);
        base.transform.GetChild(1).localPosition = new Vector3(sizeDelta.x / 2f, 0f, 0f);
        base.transform.GetChild(2).localPosition = new Vector3(0f, 0f, sizeDelta.y);
        base.transform.GetChild(3).localPosition = new Vector3(-sizeDelta.x / 2f, 0f, 0f);
        base.StartCoroutine(this.RotatePlanes());
    }

    private IEnumerator RotatePlanes()
    {
        while (true)
        {
            yield return new WaitForSeconds(3f);
            float time = 0f;
            Quaternion currentRotation = base.transform.rotation;
            // Adds _rotationSpeed to each Euler angle of the start rotation; with the default this
            // is 90 degrees about Y per step.
            Quaternion newRotation = Quaternion.Euler(new Vector3(currentRotation.eulerAngles.x + this._rotationSpeed.x, currentRotation.eulerAngles.y + this._rotationSpeed.y, currentRotation.eulerAngles.z + this._rotationSpeed.z));
            while (time < this.needTime)
            {
                time += Time.deltaTime;
                // Lerp clamps time / needTime to 1, so the last frame lands on newRotation; the
                // line after the loop still sets it exactly.
                base.transform.rotation = Quaternion.Lerp(currentRotation, newRotation, time / this.needTime);
                yield return new WaitForSeconds(Time.deltaTime);
            }
            base.transform.rotation = newRotation;
            this.indexPlane++;
            // indexPlane counts finished turns; with four children, turn 1 hides child 0 and shows
            // child 2, and turn 2 hides child 1 and shows child 3.
            base.transform.GetChild(Mathf.Abs(this.indexPlane - 1) % base.transform.childCount).gameObject.SetActive(false);
            base.transform.GetChild(Mathf.Abs(this.indexPlane + 1) % base.transform.childCount).gameObject.SetActive(true);
        }
    }
}
