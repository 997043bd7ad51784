/*
 * Sprays paint onto a mesh by ping-ponging two render textures. Each splat blits the current
 * texture into the other through a material given the brush texture, color and splat UV, and the
 * object's material then shows the result. While the button is held, a coroutine casts rays from
 * the paint origin along a precomputed cone of directions; each ray that hits the current mesh on
 * the Paint layer adds a splat at the hit UV. Regenerate swaps in a new mesh per piece and clears
 * both textures to white.
 */
using System.Collections;
using UnityEngine;

using System.IO;


public class PaintObject : MonoBehaviour
{
    private static PaintObject _instance;
    public static PaintObject Instance
    {
        get { return _instance; }
    }

    [Header("References")]
    [SerializeField] private MeshRenderer objectRenderer;
    [SerializeField] private Shader blitShader;
    [SerializeField] private Transform paintFrom;
    [SerializeField] private Texture2D brushTex;

    [SerializeField] private RenderTexture rt1;
    [SerializeField] private RenderTexture rt2;

    [SerializeField] private GameObject paintGameObject;

    [Header("Painting")]
    [SerializeField] private int resolution = 512;
    /// <summary>
    /// Narrows the cone of precomputed rays around world +Z: with spread 10, cos phi never drops
    /// below 0.8, so every ray stays within about 37 degrees.
    /// </summary>
    [SerializeField] private float spread = 10;
    [SerializeField] private int count = 100;
    /// <summary>
    /// Fraction of the rays in use. Rays are ordered from the cone's axis outward, so 0.3 with
    /// count 100 uses the 30 innermost.
    /// </summary>
    [SerializeField, Range(0.01f, 1)] private float brushSize = 1.0f;
    /// <summary>
    /// Seconds between bursts while held.
    /// </summary>
    [SerializeField] private float paintFrequency = 0.1f;
    [SerializeField] private float splatSize = 1.0f;
    /// <summary>
    /// Rays shot per burst; each hit becomes one splat.
    /// </summary>
    [SerializeField] private int splatStride = 5;

    [SerializeField, HideInInspector] private Vector3[] _brushRays;

    /// <summary>
    /// True means rt1 holds the latest paint and the next blit writes into rt2.
    /// </summary>
    private bool _swap = true;
    private Material _mat;
    private Material _blitMat;

    private bool _painting = false;
    private int _paintLayerMask;
    /// <summary>
    /// Count of leading rays to draw from, fixed when each spray starts.
    /// </summary>
    private int _activeRays;

    private bool _enabled;

    private Vector3 _paintPos { get { return paintFrom.position; } }

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }

        if (objectRenderer == null) { objectRenderer = GetComponentInChildren<MeshRenderer>(); }
        _paintLayerMask = LayerMask.GetMask("Paint");

        MaterialSetup();
        MakeBrush();
    }

    private void MaterialSetup()
    {
        // The copy lets this object show the render texture without changing the shared material.
        _mat = new Material(objectRenderer.sharedMaterial);
        objectRenderer.material = _mat;

        _blitMat = new Material(blitShader);
        ClearRenderTextures(Color.white);

        _mat.mainTexture = rt1;
        _swap = true;
    }

    public void Regenerate(SOItem item)
    {
        // Destroyed at once rather than at frame end, so the old mesh is gone before the new one
        // is set up.
        DestroyImmediate(paintGameObject);

        paintGameObject = Instantiate(item.Prefab, transform.position, Quaternion.identity);
        paintGameObject.transform.parent = transform;
        paintGameObject.transform.localPosition = Vector3.zero;
        // Must point at the new mesh, because ShootRayUV only accepts hits on its GameObject and
        // MaterialSetup copies its material.
        objectRenderer = paintGameObject.GetComponent<MeshRenderer>();

        MaterialSetup();
    }

    private void ClearRenderTextures(Color color)
    {
        RenderTexture tempRT = RenderTexture.active;

        RenderTexture.active = rt1;
        // Clears color and depth of both textures, so a new piece starts blank whichever one is
        // read first.
        GL.Clear(true, true, color);
        
        RenderTexture.active = rt2;
        GL.Clear(true, true, color);
        
        RenderTexture.active = tempRT;
        _swap = true;
    }

    public void Enable(bool enabled)
    {
        _enabled = enabled;
    }

    void MakeBrush()
    {
        _brushRays = new Vector3[count];
        for (int i = 0; i < count; i++)
        {
            _brushRays[i] = FibonacciSphere(i);
        }
    }

    IEnumerator Paint()
    {
        // With count 100 and brushSize 0.5, rays come from indices 0 to 49.
        _activeRays = Mathf.FloorToInt(count * brushSize);
        _blitMat.SetTexture("_BrushTex", brushTex);

        AudioManager.Instance.SetSprayLoop(true);
        float t = Time.time + paintFrequency;

        // One burst fires at once so a short click still leaves paint, then one every
        // paintFrequency seconds until release.
        for (int i = 0; i < splatStride; i++)
        {
            SingleSplat(ShootRayUV());
        }
        while (_painting)
        {
            if (Time.time > t)
            {
                t = Time.time + paintFrequency;
                for (int i = 0; i < splatStride; i++)
                {
                    SingleSplat(ShootRayUV());
                }
            }

            yield return null;
        }
        AudioManager.Instance.SetSprayLoop(false);
    }

    private void SingleSplat(Vector2? tuv)
    {
        // A miss yields null and adds nothing.
        if (tuv == null) return;

        var uv = (Vector2)tuv;

        // z carries the splat size for the blit shader.
        _blitMat.SetVector("_SplatPos", new Vector4(uv.x, uv.y, splatSize, 0));
        DoBlit();
    }

    private Vector2? ShootRayUV()
    {
        Vector3 r = GetRayWithinBrushSize();
        Ray ray = new Ray(_paintPos, r);
        
        // Only Paint-layer colliders within 100 units are tested; hit.textureCoord gives mesh UVs
        // only for a MeshCollider.
        if (Physics.Raycast(ray, out RaycastHit hit, 100.0f, _paintLayerMask))
        {
            // Hits on other Paint-layer objects are dropped.
            if (hit.transform.gameObject == objectRenderer.gameObject)
            {
                return hit.textureCoord;
            }
        }
        
        return null;
    }

    public void DoBlit()
    {
        if (_blitMat == null || rt1 == null || rt2 == null) return;
        
        // Reads the latest texture and writes into the other; flipping _swap then marks the
        // written one as latest. With _swap true, rt1 is blitted into rt2 and _swap becomes false.
        RenderTexture sourceRT = _swap ? rt1 : rt2;
        RenderTexture destinationRT = _swap ? rt2 : rt1;

        Graphics.Blit(sourceRT, destinationRT, _blitMat);
        _mat.mainTexture = destinationRT;
        _swap = !_swap;
    }

    public RenderTexture GetLatestRT()
    {
        // Matches what _mat shows after the last blit.
        return _swap ? rt1 : rt2;
    }

    Vector3 GetRayWithinBrushSize()
    {
        // The upper bound is exclusive, so indices run from 0 to _activeRays − 1.
        int i = Random.Range(0, _activeRays);
        return _brushRays[i];
    }


    public void SetPainting(bool painting)
    {
        // Only starting is gated by _enabled; a release clears _painting, which ends the running
        // coroutine's loop.
        if (!_enabled && painting) return;

        _painting = painting;
        if (painting)
        {
            StartCoroutine(Paint());
        }
    }

    public void ChangeColor(Color color)
    {
        // Takes effect from the next splat.
        _blitMat.SetColor("_PaintColor", color);
    }

    /// <summary>
    /// Golden-angle spiral: theta grows by π(1+√5) per index and cos phi falls linearly from 1,
    /// spreading the points evenly over a spherical cap. With count 100, spread 10 and i 0, cos phi
    /// is 1 − 1/1000 = 0.999.
    /// </summary>
    Vector3 FibonacciSphere(int i)
    {
        float k = i + 0.5f;
        float phi = Mathf.Acos(1 - 2 * k / count / spread);
        float theta = Mathf.PI * (1 + Mathf.Sqrt(5)) * k;
        float x = Mathf.Cos(theta) * Mathf.Sin(phi);
        float y = Mathf.Sin(theta) * Mathf.Sin(phi);
        float z = Mathf.Cos(phi);
        return new Vector3(x, y, z);
    }

    private void OnDrawGizmosSelected()
    {
        if (_brushRays == null || _activeRays == 0) return;
        if (_brushRays.Length < 1) return;

        for (int i = 0, n = _brushRays.Length; i < n; i++)
        {
            // Black marks rays in the active brush, white the unused ones.
            Gizmos.color = i < _activeRays ? Color.black : Color.white;
            Gizmos.DrawLine(_paintPos, _paintPos + _brushRays[i]);
        }
    }

    /// <summary>
    /// Saves whatever the renderer's material shows as an RGB24 PNG under persistentDataPath.
    /// Nothing is written if that texture isn't a render texture.
    /// </summary>
    public void SaveToPng(string filename = "painting", bool openLocationAfterwards = false)
    {
        if (objectRenderer == null || objectRenderer.material.mainTexture == null)
        {
            return;
        }

        RenderTexture rt = objectRenderer.material.mainTexture as RenderTexture;
        if (rt == null)
        {
            return;
        }

        RenderTexture prev = RenderTexture.active;
        RenderTexture.active = rt;

        Texture2D tex = new Texture2D(rt.width, rt.height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
        tex.Apply();

        RenderTexture.active = prev;

        byte[] bytes = tex.EncodeToPNG();

        File.WriteAllBytes(
            Path.Combine(Application.persistentDataPath, filename + ".png"), 
            bytes
        );

        if (openLocationAfterwards) Application.OpenURL(Application.persistentDataPath);
        // Only the temporary readback texture is destroyed.
        Destroy(tex);
    }

}
