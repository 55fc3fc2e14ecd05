/*
 * Converts warp offsets between Color arrays, Vector3 arrays and text, and uploads them into a
 * texture bound as _Warp on renderers. Every method returns "" or null, or does nothing, when the
 * PaintMorph driver is disabled, and that check is cached after the first use.
 * SerializeVectorArray and ParseVector3String form a pair: the parser splits on the parentheses
 * that the serializer writes around each vector.
 */
using System.IO;
using System.Collections.Generic;

using UnityEngine;

namespace TorleVia
{
    public class PaintMorphExtensions : MonoBehaviour
    {
        private static bool? _IsRegisteredSuccessful;
        private static bool IsRegisteredSuccessful
        {
            get
            {
                if (!_IsRegisteredSuccessful.HasValue)
                    _IsRegisteredSuccessful = (
                        !OmniDrivers.DisabledDrivers(OmnityPluginsIDs.PaintMorph)
                    );
                return _IsRegisteredSuccessful.GetValueOrDefault();
            }
        }



        public static string SerializeColorArray(Color[] offset)
        {
            if (!IsRegisteredSuccessful) return "";
            var Vector3Array = new Vector3[offset.Length];
            for (int i = 0; i < offset.Length; i++)
            {
                // Alpha is dropped here; converting back yields colors with alpha 1.
                Vector3Array[i] = new Vector3(offset[i].r, offset[i].g, offset[i].b);
            }

            return PaintMorphExtensions.SerializeVectorArray(Vector3Array);
        }
        public static string SerializeVectorArray(Vector3[] vs)
        {
            if (!IsRegisteredSuccessful) return "";

            System.IO.StringWriter sw = new System.IO.StringWriter();
            foreach (Vector3 v3 in vs)
            {
                // Each vector is written as "(x, y, z)" with no separator, so two vectors become
                // "(1, 2, 3)(4, 5, 6)".
                sw.Write(v3.ToString("R"));
            }
            return sw.ToString();
        }

        public static Color[] Vector3ArrayToColorArray(Vector3[] input)
        {
            if (!IsRegisteredSuccessful) return null;
            var result = new Color[input.Length];
            for (int i = 0; i < input.Length; i++)
            {
                result[i] = new Color(input[i].x, input[i].y, input[i].z);
            }
            return result;
        }

        public static Vector3[] ParseVector3String(string input)
        {
            if (!IsRegisteredSuccessful) return null;
            // Split string on ')' and '('
            //"(x,y,z)"
            string[] vectorStrings = input.Substring(1, input.Length - 2).Split(new string[] { ")", "(" }, System.StringSplitOptions.RemoveEmptyEntries);
            Vector3[] vectors = new Vector3[vectorStrings.Length];
            for (int i = 0; i < vectorStrings.Length; i++)
            {
                // For each string remove the ','
                // and parse float
                string[] vectorValues = vectorStrings[i].Split(new char[] { ","[0] });
                // Leading spaces such as " 2" are accepted by float.Parse. The invariant culture
                // requires '.' as the decimal point, because ',' is already the component
                // separator.
                vectors[i] = new Vector3(float.Parse(vectorValues[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(vectorValues[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(vectorValues[2], System.Globalization.CultureInfo.InvariantCulture));
            }

            return vectors;


        }

        public static void EngageWarp(Texture2D _Warp, Color[] offset, List<Renderer> myRenderer)
        {
            if (!IsRegisteredSuccessful) return;

            // offset must hold exactly width × height colors; otherwise SetPixels throws.
            _Warp.SetPixels(offset);
            _Warp.Apply();

            //Send the whole texture back
            foreach (Renderer rend in myRenderer)
            {
                // The texture is set on sharedMaterial, so every object sharing each material is
                // warped.
                rend.sharedMaterial.SetTexture("_Warp", _Warp);
            }
        }
    }
}
