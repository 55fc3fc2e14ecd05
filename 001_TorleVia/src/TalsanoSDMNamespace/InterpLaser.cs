/*
 * Loads a whitespace-separated text mesh file into TalsanoSDMBlendMesh. Lines that begin with a
 * known keyword fill header fields or the frustum, and any other line is tried as a five-number
 * vertex and then as a three-integer face. After every line is read, vertex Y values are flipped
 * against the native height and some frustum angles are negated or offset. SDMPROJECTOR separately
 * holds one projector's file, screen rectangle, mask path and screen indices.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;
using System.Globalization;
using TorleVia.OmnitySDMNamespace;

namespace TorleVia.TalsanoSDMNamespace
{
	[System.Serializable()]
	public class TalsanoSDMBlendMesh
	{
		/// <summary>
		/// Receives the PERSPECTIVE_ offsets, the angles and GAMMA, and Read changes some of its
		/// angles after the loop.
		/// </summary>
		public SDMSDK_Frustum frustum = new SDMSDK_Frustum();
		public string OPENMESH_version;
		public string MAPPING;
		public string SAMPLING;
		public string PROJECTION;
		public int vertices;
		public int faces;

		public int NATIVEXRES;
		public int NATIVEYRES;

		public float ORTHO_LEFT;
		/// <summary>
		/// ORTHO_RIGHT and ORTHO_TOP start at 1, so a file with no ORTHO_ keys yields a 0..1 range
		/// on both axes.
		/// </summary>
		public float ORTHO_RIGHT = 1;
		public float ORTHO_BOTTOM;
		public float ORTHO_TOP = 1;

		public List<MeshVertex> meshVertices = new List<MeshVertex>();
		public List<MeshFace> meshFaces = new List<MeshFace>();

		/// <summary>
		/// Does nothing when the registration check fails. Vertices and faces are appended to the
		/// existing lists, which are never cleared.
		/// </summary>
		public void Read(string filename)
		{
			if (!OmnitySDMExtensions.IsRegisteredSuccessful)
				return;
			string[] lines = File.ReadAllLines(filename);
			foreach (string data0 in lines)
			{
				// Tabs become spaces and doubled spaces are collapsed repeatedly until one
				// remains, so Split(' ') yields one token per field. For example, "1\t\t2" becomes
				// "1  2" and then "1 2".
				string data = data0.Trim();
				while (data.Contains("\t"))
					data = data.Replace("\t", " ");
				while (data.Contains("  "))
					data = data.Replace("  ", " ");
				// Blank lines and lines of two characters or fewer are skipped.
				if (data.Length <= 2)
					continue;
				string[] datas = data.Split(' ');
				// A single-token line is ignored silently if it is LABEL; otherwise an error is
				// logged and the line is skipped.
				if (datas.Length < 2)
				{
					if (datas.Length == 1 && datas[0] == "LABEL")
						continue;
					Debug.LogError("Not enough data " + data);
					continue;
				}
				string paramname = datas[0];
				string paramdata = datas[1];
				switch (paramname)
				{
					// Rejoins every token after the keyword with single spaces, so a version
					// string containing spaces is kept whole.
					case ("OPENMESH"):
						OPENMESH_version = paramdata;
						if (datas.Length > 2)
							for (int i = 2; i < datas.Length; i++)
							{
								OPENMESH_version += " " + datas[i];
							}
						continue;
					case ("MAPPING"):
						MAPPING = paramdata;
						continue;
					case ("SAMPLING"):
						SAMPLING = paramdata;
						continue;
					case ("PROJECTION"):
						PROJECTION = paramdata;
						continue;
					// int.TryParse uses the current culture and sets the field to 0 on failure.
					// Float keys use the invariant culture, and a failed parse also sets the field
					// to 0, overwriting the default of 1 on ORTHO_RIGHT and ORTHO_TOP.
					case ("VERTICES"):
						int.TryParse(paramdata, out vertices);
						continue;
					case ("FACES"):
						int.TryParse(paramdata, out faces);
						continue;
					case ("PERSPECTIVE_XOFFSET"):
						float.TryParse(paramdata, NumberStyles.Float, CultureInfo.InvariantCulture, out frustum.XOffset);
						continue;
					case ("PERSPECTIVE_YOFFSET"):
						float.TryParse(paramdata, NumberStyles.Float, CultureInfo.InvariantCulture, out frustum.YOffset);
						continue;
					case ("PERSPECTIVE_ZOFFSET"):
						float.TryParse(paramdata, NumberStyles.Float, CultureInfo.InvariantCulture, out frustum.ZOffset);
						continue;
					case ("NATIVEXRES"):
						int.TryParse(paramdata, out NATIVEXRES);
						continue;
					case ("NATIVEYRES"):
						int.TryParse(paramdata, out NATIVEYRES);
						continue;
					case ("ORTHO_LEFT"):
						float.TryParse(paramdata, NumberStyles.Float, CultureInfo.InvariantCulture, out ORTHO_LEFT);
						continue;
					case ("ORTHO_RIGHT"):
						float.TryParse(paramdata, NumberStyles.Float, CultureInfo.InvariantCulture, out ORTHO_RIGHT);
						continue;
					case ("ORTHO_TOP"):
						float.TryParse(paramdata, NumberStyles.Float, CultureInfo.InvariantCulture, out ORTHO_TOP);
						continue;
					case ("ORTHO_BOTTOM"):
						float.TryParse(paramdata, NumberStyles.Float, CultureInfo.InvariantCulture, out ORTHO_BOTTOM);
						continue;
					case ("PERSPECTIVE_ROLL"):
						float.TryParse(paramdata, NumberStyles.Float, CultureInfo.InvariantCulture, out frustum.ViewAngleC_Pitch);
						continue;
					case ("PERSPECTIVE_PITCH"):
						float.TryParse(paramdata, NumberStyles.Float, CultureInfo.InvariantCulture, out frustum.ViewAngleB_Yaw);
						continue;
					case ("PERSPECTIVE_YAW"):
						float.TryParse(paramdata, NumberStyles.Float, CultureInfo.InvariantCulture, out frustum.ViewAngleA_Roll);
						continue;
					// Left and bottom are negated after the loop, so a file BOTTOM of 30 ends as
					// -30.
					case ("PERSPECTIVE_LEFT"):
						float.TryParse(paramdata, NumberStyles.Float, CultureInfo.InvariantCulture, out frustum.LeftAngle);
						continue;
					case ("PERSPECTIVE_RIGHT"):
						float.TryParse(paramdata, NumberStyles.Float, CultureInfo.InvariantCulture, out frustum.RightAngle);
						continue;
					case ("PERSPECTIVE_TOP"):
						float.TryParse(paramdata, NumberStyles.Float, CultureInfo.InvariantCulture, out frustum.TopAngle);
						continue;
					case ("PERSPECTIVE_BOTTOM"):
						float.TryParse(paramdata, NumberStyles.Float, CultureInfo.InvariantCulture, out frustum.BottomAngle);
						continue;
					case ("GAMMA"):
						float.TryParse(paramdata, NumberStyles.Float, CultureInfo.InvariantCulture, out frustum.Gamma);
						continue;
#region Defaults
					// These keys are only compared with an expected value (0, 1 for
					// FRUSTUM_EULER_ANGLES, 3 for SUBVERSION), and nothing is stored. zerodata is
					// scoped to the whole switch block, so the later cases reuse it, and each case
					// assigns it with TryParse before reading it.
					case ("FRUSTUM_EULER_ROLL"):
						float zerodata = 0;
						float.TryParse(paramdata, out zerodata);
						if (zerodata != 0)
							Debug.Log("NOT SURE WHAT TO DO with :" + data);
						continue;
					case ("FRUSTUM_EULER_PITCH"):
						float.TryParse(paramdata, out zerodata);
						if (zerodata != 0)
							Debug.Log("NOT SURE WHAT TO DO with :" + data);
						continue;
					case ("FRUSTUM_EULER_YAW"):
						float.TryParse(paramdata, out zerodata);
						if (zerodata != 0)
							Debug.Log("NOT SURE WHAT TO DO with :" + data);
						continue;
					case ("FRUSTUM_EULER_ANGLES"):
						float.TryParse(paramdata, out zerodata);
						if (zerodata != 1)
							Debug.Log("NOT SURE WHAT TO DO with :" + data);
						continue;
					case ("SUBVERSION"):
						float.TryParse(paramdata, out zerodata);
						if (zerodata != 3)
							Debug.Log("NOT SURE WHAT TO DO with :" + data);
						continue;
					case ("DO_NO_WARP"):
						float.TryParse(paramdata, out zerodata);
						if (zerodata != 0)
							Debug.Log("NOT SURE WHAT TO DO with :" + data);
						continue;
					case ("USE_SPHERE_SAMPLE_COORDINATE_SYSTEM"):
						float.TryParse(paramdata, out zerodata);
						if (zerodata != 0)
							Debug.Log("NOT SURE WHAT TO DO with :" + data);
						continue;
					// Vertex is tried first, then face. The two tests cannot both match, since a
					// vertex needs exactly five floats and a face exactly three integers. For
					// example, "10 20 255 0.5 0.5" is a vertex and "[0 1 2]" is a face.
					default:
						MeshVertex meshvertex = MeshVertex.Parse(data);
						if (meshvertex != null)
						{
							meshVertices.Add(meshvertex);
							continue;
						}
						MeshFace meshface = MeshFace.Parse(data);
						if (meshface != null)
						{
							meshFaces.Add(meshface);
							continue;
						}
						Debug.Log("UNKOWN PARAMETER " + paramname + " in " + data + " in " + filename);
						continue;
#endregion
				}
			}

			// Runs after all lines are read because NATIVEYRES may appear after the vertex lines.
			// Y is measured from the opposite edge: with NATIVEYRES 1080, y=100 becomes 980.
			for (int i = 0; i < meshVertices.Count; i++)
			{
				meshVertices[i].XY.y = NATIVEYRES - meshVertices[i].XY.y;
			}
			// Adjusted once, after parsing. A file with no PERSPECTIVE_ keys still ends with 90 in
			// ViewAngleC_Pitch.
			frustum.ViewAngleA_Roll = -frustum.ViewAngleA_Roll;
			frustum.ViewAngleC_Pitch += 90;
			frustum.BottomAngle = -frustum.BottomAngle;
			frustum.LeftAngle = -frustum.LeftAngle;
		}
	}

	[System.Serializable()]
	public class MeshFace
	{
		public int indicies0;
		public int indicies1;
		public int indicies2;
		/// <summary>
		/// Strips all square brackets, trims, and requires exactly three tokens that each parse as
		/// an integer in the current culture.
		/// </summary>
		static public bool IsMeshFace(string s)
		{
			s = s.Replace("]", "").Replace("[", "");
			string[] datas = s.Trim().Split(' ');
			if (datas.Length != 3)
			{
				return false;
			}
			int dummy;
			foreach (string d in datas)
				if (!int.TryParse(d, out dummy))
					return false;
			return true;
		}
		static public MeshFace Parse(string s)
		{
			if (!IsMeshFace(s))
				return null;
			MeshFace meshface = new MeshFace();
			s = s.Replace("]", "");
			s = s.Replace("[", "");
			string[] datas = s.Trim().Split(' ');
			int counter = 0;
            try
            {
                meshface.indicies0 = int.Parse(datas[counter++].Trim());
                // Storing the second number in indicies2 and the third in indicies1 reverses the
                // winding: file "0 1 2" becomes 0, 2, 1.
                meshface.indicies2 = int.Parse(datas[counter++].Trim());      //flip due to vertex shader
                meshface.indicies1 = int.Parse(datas[counter++].Trim());
            }
            catch
            {
                // IsMeshFace has already checked these tokens, yet if parsing fails here the face
                // is still returned, with unread indices left at 0.
                Debug.LogError("Parse error in " + s);
            }
			return meshface;
		}
	}

	[System.Serializable()]
	public class MeshVertex
	{
		public Vector2 XY;
		public int intensity;
		public Vector2 uv;

		/// <summary>
		/// Does not trim, so it relies on Read having collapsed whitespace. It requires exactly
		/// five tokens that parse as invariant-culture floats.
		/// </summary>
		static public bool IsMeshVertex(string s)
		{
			string[] datas = s.Split(' ');
			if (datas.Length != 5)
			{
				return false;
			}
			float dummy;
			foreach (string d in datas)
				if (!float.TryParse(d, NumberStyles.Float, CultureInfo.InvariantCulture, out dummy))
					return false;
			return true;
		}
		static public MeshVertex Parse(string s)
		{
			if (!IsMeshVertex(s))
				return null;
			MeshVertex meshvertex = new MeshVertex();
			string[] datas = s.Split(' ');
			int counter = 0;
			// Token order is x, y, intensity, u, v.
			meshvertex.XY = new Vector2(float.Parse(datas[counter++], CultureInfo.InvariantCulture), float.Parse(datas[counter++], CultureInfo.InvariantCulture));
			// Intensity is read as a float, since the check accepts any float, and truncated to
			// an int.
			meshvertex.intensity = (int)float.Parse(datas[counter++], CultureInfo.InvariantCulture);
			meshvertex.uv = new Vector2(float.Parse(datas[counter++], CultureInfo.InvariantCulture), float.Parse(datas[counter++], CultureInfo.InvariantCulture));
			return meshvertex;
		}
	}

	public class SDMPROJECTOR
	{
		public int screenIndex = 0;
		public int screenIndexX = 0;
		public string file = "";
		public Rect rect = new Rect(0, 0, 1, 1);
		public string maskFilename = "";
		public string maskFilenameURL = "";
		public SDMPROJECTOR(string f, Rect _r, string _maskFilename, int indexY, int xIndex)
		{
			file = f;
			rect = _r;
			maskFilename = _maskFilename;
			maskFilenameURL = "file:///" + _maskFilename.Replace(@"\", @"/");
			// indexY is the fourth parameter but goes to screenIndex, while xIndex goes to
			// screenIndexX.
			screenIndex = indexY;
			screenIndexX = xIndex;
		}
	}
}
