using RenderHeads.Media.AVProVideo;
using UnityEngine;

/// <summary>
/// Puts the AVPro player's current frame on a material each frame, or the default texture while
/// the player has no frame (lanroLia_AVProVideoMovie adds one per renderer).
/// </summary>
public class lanroLia_ApplyToMaterial : MonoBehaviour
{
    public Texture _defaultTexture;
    public Material _material;
    public MediaPlayer _media;

    public void InitMapper()
    {
        ApplyFrame();
    }

    void Update()
    {
        ApplyFrame();
    }

    private void ApplyFrame()
    {
        Texture frame = _media != null && _media.TextureProducer != null ? _media.TextureProducer.GetTexture() : null;
        _material.mainTexture = frame != null ? frame : _defaultTexture;
    }
}
