using UnityEngine;

public class BrokenGlass1 : MonoBehaviour
{
    Renderer _renderer;
    public int nomer_mat;
    float scaleX;
    CarDamageManager _carDamageManager;
    /// <summary>
    /// Tiling used once damaged. It replaces the fixed 15 of BrokenGlass.
    /// </summary>
    public float public_scaleX = 15f;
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
        // Crosses once at 95% of MaxHp. After that, scaleX stays at public_scaleX even if Hp
        // recovers.
        if (_carDamageManager.Hp<(0.95f*_carDamageManager.MaxHp))
        {
            scaleX = public_scaleX;
      }
      _renderer.materials[nomer_mat].SetTextureScale("_MainTex", new Vector2(scaleX,scaleX));
    }
}
