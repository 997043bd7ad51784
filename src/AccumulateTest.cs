/*
 * Makes per-instance copies of the assigned blit and render materials and points the renderer at a
 * shared render texture. TestBlit can blit that texture back onto itself at a random offset, so
 * marks build up across calls.
 */
using UnityEngine;

public class AccumulateTest : MonoBehaviour
{
    public RenderTexture RT;
    public Material BlitMat;
    public Material RenderMat;
    MeshRenderer _mr;
    Material _blitMat;
    Material _renderMat;
    private void Awake()
    {
        _mr = GetComponent<MeshRenderer>();
        // Copies keep SetVector and SetTexture calls from altering the shared asset materials.
        _blitMat = new Material(BlitMat);
        _renderMat = new Material(RenderMat);
        _renderMat.SetTexture("_AccMat", RT);
        _mr.material = _renderMat;
    }
    private void TestBlit()
    {
        float rX = Random.Range(-0.5f, 0.5f);
        float rY = Random.Range(-0.5f, 0.5f);
        RenderTexture.active = RT;
        _blitMat.SetVector("_Pos", new Vector4(rX, rY, 0, 0));
        _blitMat.SetTexture("_Source", RT);
        Graphics.Blit(null, RT, _blitMat);
        RenderTexture.active = null;
    }
}
