/*
 * Static delegate slots, null until assigned; an ABHold is passed because iterators cannot take
 * ref parameters.
 */
using UnityEngine;
using System.Collections;

namespace TorleVia
{

	public static class OMNI_IMPORT 
	{
		public delegate void SetTextEditorTextDelegate(TextEditor te, string s);

		public delegate IEnumerator ProcessABDelegate(byte[] bytes, ABHold abhold);
		
		public  static ProcessABDelegate funcProcessAB;
		public  static SetTextEditorTextDelegate funcSetTextEditorText;
	}
}
