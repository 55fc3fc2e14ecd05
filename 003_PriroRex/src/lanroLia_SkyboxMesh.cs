using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The cube panorama of one eye as six inward-facing quads around this object. skybox is the
/// six-sided material that the panorama loaders fill (_FrontTex ... _DownTex); InitSkyBoxMesh builds
/// the faces from it on this object's layer, so each eye's camera sees its own cube.
/// </summary>
public class lanroLia_SkyboxMesh : MonoBehaviour
{
    public Material skybox;
    public float size = 50f;

    private static readonly string[] faceTextures = { "_FrontTex", "_BackTex", "_LeftTex", "_RightTex", "_UpTex", "_DownTex" };
    // Centre direction, right and up of each face, seen from inside the cube.
    private static readonly Vector3[,] faceAxes =
    {
        { Vector3.forward, Vector3.right, Vector3.up },
        { Vector3.back, Vector3.left, Vector3.up },
        { Vector3.left, Vector3.forward, Vector3.up },
        { Vector3.right, Vector3.back, Vector3.up },
        { Vector3.up, Vector3.right, Vector3.back },
        { Vector3.down, Vector3.right, Vector3.forward },
    };

    private readonly List<GameObject> faces = new List<GameObject>();

    public void InitSkyBoxMesh()
    {
        DeleteOldMeshs(false);
        float half = size / 2f;
        for (int i = 0; i < faceTextures.Length; i++)
        {
            Vector3 centre = faceAxes[i, 0] * half, right = faceAxes[i, 1] * half, up = faceAxes[i, 2] * half;
            Mesh mesh = new Mesh();
            mesh.vertices = new[] { centre - right - up, centre + right - up, centre + right + up, centre - right + up };
            mesh.uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) };
            mesh.triangles = new[] { 0, 2, 1, 0, 3, 2 };
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();

            GameObject face = new GameObject(faceTextures[i].Trim('_'));
            face.layer = gameObject.layer;
            face.transform.SetParent(transform, false);
            face.AddComponent<MeshFilter>().sharedMesh = mesh;
            Material material = new Material(Shader.Find("Unlit/Texture"));
            material.mainTexture = skybox.GetTexture(faceTextures[i]);
            face.AddComponent<MeshRenderer>().sharedMaterial = material;
            faces.Add(face);
        }
    }

    /// <summary>
    /// Removes the faces; with destroyMaterials their own materials are destroyed too. The textures
    /// belong to the loader's skybox material, which its cache may show again.
    /// </summary>
    public void DeleteOldMeshs(bool destroyMaterials)
    {
        foreach (GameObject face in faces)
        {
            if (destroyMaterials)
                Destroy(face.GetComponent<MeshRenderer>().sharedMaterial);
            Destroy(face);
        }
        faces.Clear();
    }

    /// <summary>
    /// Sets R, G and B of every face to brightness, as lanroLia_DomeMaterialController does.
    /// </summary>
    public void adjustBightness(float brightness)
    {
        foreach (GameObject face in faces)
            face.GetComponent<MeshRenderer>().sharedMaterial.color = new Color(brightness, brightness, brightness, 1f);
    }

    public void activateSkyboxGameobjects(bool activate)
    {
        foreach (GameObject face in faces)
            face.SetActive(activate);
    }
}
