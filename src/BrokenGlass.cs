using UnityEngine;

public class BrokenGlass : MonoBehaviour
{
    Renderer _renderer;
    public int nomer_mat;
    float scaleX;
    CarDamageManager _carDamageManager;
    // Start is called before the first frame update
    void Start()
    {
        _renderer = GetComponent<Renderer>();
        _carDamageManager = GetComponentInParent<CarDamageManager>();
        scaleX = 0.01f;
    }

    // Update is called once per frame
    void Update()
    {
        // Once Hp drops below 95% of MaxHp, tiling jumps from 0.01 to 15 and never returns,
        // showing cracks.
        if (_carDamageManager.Hp < (0.95f * _carDamageManager.MaxHp))
        {
            scaleX = 15f;
        }
        // nomer_mat must be a valid index into this renderer's materials.
        _renderer.materials[nomer_mat].SetTextureScale("_MainTex", new Vector2(scaleX, scaleX));
    }
}
