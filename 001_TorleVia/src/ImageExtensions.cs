/*
 * Loads an image file from disk into a new texture with the given format, mipmaps and wrap mode,
 * and logs rather than throws on failure.
 */
using UnityEngine;
using System.IO;
using System;

namespace TorleVia
{
	public static class ImageExtensions
	{
		public static Texture2D LoadImage(string filename, TextureFormat tf, bool mipmap,TextureWrapMode wrapmode)
		{
			// Texture2D.LoadImage resizes the texture to the image, so 2x2 is only the starting
			// size.
			var tex = new Texture2D(2,2,tf,mipmap);
			
			tex.wrapMode = wrapmode;
			try{
				
				if(Application.isWebPlayer){
					Debug.LogError("Can not use LoadImage("+filename+") in web player");
				}
				else{
					tex.LoadImage(File.ReadAllBytes(filename));
				}
				
			}catch(Exception e){
				Debug.LogError("Trying to load " +filename+" had error " +e);
			}
			
			return tex;
			
		}
	}
}
