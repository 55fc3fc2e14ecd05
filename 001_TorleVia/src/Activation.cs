/*
 * Decides whether the product is activated, in two separate ways. ActivationCobra reads key=value
 * lines from a serial.ini file and hashes a fixed prefix plus the serial with MD5 into lowercase
 * hex. It compares that hash with the stored activation value, caches a success in a static flag,
 * and leaves a readable reason in errorMessage. ActivationClass wraps SimpleActivation instead:
 * every entry point reloads its file first. It then either only queries registration, or shows a
 * hidden GameObject holding a SimpleActivation panel whose OK and Cancel handlers run the caller's
 * callbacks and destroy that object.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace TorleVia
{
    public static class Activation
    {
        /// <summary>
        /// Public entry for the serial.ini check; the work and the caching happen in
        /// ActivationCobra.Registered.
        /// </summary>
        public static bool RegisteredCobra()
        {
            return ActivationCobra.Registered();
        }
    }

    internal static class ActivationCobra
    {
        /// <summary>
        /// Set to "Unknown" while a check runs, to null after a success, and to a descriptive
        /// message after any failure.
        /// </summary>
        internal static string errorMessage = "";
        /// <summary>
        /// Tri-state result: -1 means not checked yet, 0 means the last check failed, 1 means it
        /// succeeded.
        /// </summary>
        static int cobra = -1;

        /// <summary>
        /// The accepted code is the MD5 hex of the fixed prefix followed by the serial, so each
        /// serial maps to exactly one code.
        /// </summary>
        internal static string GetExpectedActivation(string mySerial)
        {
            return ComputeMD5("MitebexCobra" + mySerial);
        }

        internal static bool Registered()
        {
            // Only success is cached: 0 is not greater than 0, so after a failure every call reads
            // the file again.
            if (cobra > 0) return (cobra == 1);
            string serial = null;
            string MitebexActivation = null;
            try
            {

                errorMessage = "Unknown";
                // On Windows, LocalApplicationData is AppData\Local; its parent is AppData, so the
                // relative path below, starting with "Local/", lands back under AppData\Local.
                string path = Directory.GetParent(Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData)).FullName;
                path = Path.Combine(path, "Local/Fenmelio Foundation/CobraTrueDimension/serial.ini");
                if (!File.Exists(path))
                {
                    cobra = 0;
                    errorMessage = "Serial File " + path + "doesn't Exist.  User must install and register CobraTrueDimension. Please contact at support@vendor.example";
                    return false;
                }
                string[] lines = File.ReadAllLines(path);
                foreach (string l in lines)
                {
                    // Lines without '=' are skipped. Only the text between the first and second
                    // '=' is kept, so "serial = AB=C" yields "AB". A key that appears again
                    // overwrites the earlier value.
                    string[] fields = l.Split(new char[] { '=' });
                    if (fields.Length < 2) continue;
                    // Keys are trimmed and lowercased, so "Serial" and "SERIAL" both match. Values
                    // are only trimmed, so their case is kept.
                    string o = fields[0].Trim().ToLower();
                    string i = fields[1].Trim();

                    if (o == "serial") serial = i;
                    if (o == "mitebexactivation") MitebexActivation = i;
                }
                // Both keys must be present; a serial with no activation line still fails here.
                if ((serial == null) || (MitebexActivation == null))
                {
                    cobra = 0;
                    errorMessage = "Cobra needs MitebexActivation, please contact at support@vendor.example with serial=" + serial;
                    return false;
                }
                string expectedActivationCode = GetExpectedActivation(serial);
                // The string comparison is ordinal and case-sensitive, so the stored code must be
                // in the lowercase hex form that ComputeMD5 produces.
                if (MitebexActivation == expectedActivationCode)
                {
                    cobra = 1;
                    errorMessage = null;
                    return true;
                }
                cobra = 0;
                errorMessage = "Cobra needsMitebexActivation, please contact at support@vendor.example with serial=" + serial + " MitebexActivation:" + MitebexActivation;
                return false;
            }
            catch (Exception e)
            {
                // Any exception, such as an unreadable file, lands here. The message includes
                // whatever serial and activation had been parsed so far, and control then falls
                // through to the failure result below.
                errorMessage = "UNEXPECTED COBRA ACTIVATIONERROR, please contact at support@vendor.example with serial=" + serial + " MitebexActivation:" + MitebexActivation +
                    "@@@@@" + e.Message;
                Debug.LogError(e.Message);
            }
            cobra = 0;
            return false;
        }

        /// <summary>
        /// Convert.ToString with base 16 gives lowercase digits, and PadLeft(2) keeps leading
        /// zeros, so byte 0x0A becomes "0a". The 16 MD5 bytes therefore give 32 characters.
        /// </summary>
        private static string ComputeMD5(this string strToEncrypt)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            byte[] bytes = encoding.GetBytes(strToEncrypt);
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            string hashString = "";
            byte[] hash = md5.ComputeHash(bytes);
            for (int i = 0; i < hash.Length; i++)
            {
                hashString += System.Convert.ToString(hash[i], 16).PadLeft(2, '0');
            }


            return hashString.PadLeft(32, '0');
        }
    }




    public static class ActivationClass
    {
        static string GOTitle = "OmnityActivationClass";
        /// <summary>
        /// Returns null and shows nothing only when all features are registered, none is disabled,
        /// and an already-registered callback was given; that callback then runs. In every other
        /// case, including registered without a callback, it returns the panel component.
        /// </summary>
        private static SimpleActivation SpawnSimpleActivation(List<string> features , System.Action _onAllreadyRegistered, System.Action _onOK, System.Action _onCancel)
        {
            bool showNotification = true;
                     
            SimpleActivation.LoadFile();
                        
            if (SimpleActivation.IsRegistered(features))
            {
                bool aDisabledFeature = false;
                // ORs across the features, so a single disabled feature forces the panel to appear
                // even when registration succeeds.
                foreach (string f in features) aDisabledFeature |= SimpleActivation.FeatureIsDisabled(f);

                if (_onAllreadyRegistered != null &&(!aDisabledFeature))
                {
                    _onAllreadyRegistered();
                    showNotification = false;
                }
            }

            if (showNotification)
            {
                
                // The object is found by name, so repeated calls reuse one panel. Handlers are
                // added with +=, so each call on a reused object adds another OK and Cancel pair.
                GameObject go = GameObject.Find(GOTitle);
                if (go == null)
                {
                    go = new GameObject(GOTitle, new Type[] { typeof(SimpleActivation) });
                }
                go.hideFlags = HideFlags.HideInHierarchy;
                SimpleActivation sa = go.GetComponent<SimpleActivation>();


                // OK saves the file and then checks again. The object is destroyed only if
                // registration now passes, so a wrong entry leaves the panel open.
                sa.simpleInput.onOk += delegate
                {
                    SimpleActivation.SaveFile();
                    if (SimpleActivation.Registered())
                    {
                        if (_onOK != null) _onOK();
                        UnityEngine.Object.Destroy(go);
                        
                    }
                };

                // Cancel always runs the callback and destroys the panel.
                sa.simpleInput.onCancel += delegate
                {
                    if (_onCancel != null) _onCancel();
                    UnityEngine.Object.Destroy(go);
                    
                };

                sa.simpleInput.title = "Activation";
                return sa;
            }
            return null;

        }

        /// <summary>
        /// Check activation, waits until the panel to return a value 
        /// </summary>
        /// <param name="_features">The features that are checked.</param>
        /// <param name="_onOK">Will be called if it is registered or the user just did OK</param>
        public static IEnumerator CoroutineCheckActivationWait(List<string> _features, System.Action _onAlreadyRegistered, System.Action _onOK, System.Action _onCancel)
        {
            SimpleActivation.LoadFile();
            // The loop ends once OK succeeds or Cancel destroys the object, because Unity's
            // overloaded != treats a destroyed component as null. When null is returned straight
            // away, the coroutine ends at once.
            SimpleActivation sa = SpawnSimpleActivation(_features, _onAlreadyRegistered, _onOK, _onCancel);
            while (sa != null) yield return null;
        }

        public static void CheckActivationAsynchronous(
            List<string> _features,
            System.Action _onAlreadyRegistered,
            System.Action _onOK, 
            System.Action _onCancel
        )
        {

            SimpleActivation.LoadFile();

            // Wraps the caller's OK so that, after it runs, a "Please Restart" box is also shown
            // when SimpleActivation.needRestart is set.
            Action _onOK2  =
                delegate()
               {
                   if (_onOK != null) _onOK();

                   if (SimpleActivation.needRestart)
                   {
                     var s =   SimpleInputBox.Spawn("Please Restart", true);
                     s.onGUICallback += delegate(Action obj) {

                         GUILayout.Label("Please Restart");
                     };
                   }

                 
                };


            // The returned panel is discarded and the method returns at once; results arrive only
            // through the callbacks.
            SpawnSimpleActivation(_features, _onAlreadyRegistered, _onOK2, _onCancel);
            

        }


        /// <summary>
        /// Checks the activation fast.  Does not trigger the window, just checks activation against loaded files
        /// </summary>
        /// <param name="_features">The _features.</param>
        /// <param name="valueIfNotFound">The value if not found.</param>
        public static bool CheckActivationFast(List<string> _features, string valueIfNotFound) 
        {
            SimpleActivation.LoadFile();
            // No panel is shown; this only evaluates the loaded file against the features, with
            // valueIfNotFound passed through for missing entries.
            return SimpleActivation.IsRegistered(_features, valueIfNotFound);
        }

        public static bool CheckActivationFast(List<string> _features)
        {
            SimpleActivation.LoadFile();
            return SimpleActivation.IsRegistered(_features);
        }

  

        public static bool CheckIsFeatureDisabled(string feature)
        {
            SimpleActivation.LoadFile();
            return SimpleActivation.FeatureIsDisabled(feature); 
        }



    }




}
