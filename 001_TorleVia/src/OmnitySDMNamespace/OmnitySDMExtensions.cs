/*
 * Finds projector calibration files in the Scalable Display DEI folder and turns them into
 * SDMPROJECTOR entries, each with a normalized viewport rectangle and a mask image path.
 * GetProjectors first checks for systems.xml: if it exists, every screen named there gets its own
 * folder under SystemData; otherwise only the LocalCalibration folder is scanned. GetProjectors
 * and GetActiveProjectorMask both stop early when IsRegisteredSuccessful is false. That flag is
 * worked out once and then cached. Each GetProjectors call also resets the shared multipleScreens
 * flag. The masks list lives here, and ClearMasks destroys the textures in it.
 */
using TorleVia;
using TorleVia.TalsanoSDMNamespace;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;
using Graphics = UnityEngine.Graphics;
using Projector = TorleVia.TalsanoSDMNamespace.SDMPROJECTOR;

namespace TorleVia.OmnitySDMNamespace
{
    public static  class OmnitySDMExtensions
    {

        /// <summary>
        /// Null means not yet computed; setting it back to null makes the next read of
        /// IsRegisteredSuccessful query the drivers again.
        /// </summary>
        internal static bool? _IsRegisteredSuccessful = null;
        internal static bool IsRegisteredSuccessful
        {
            get
            {
                // True if at least one of the six SDM plugin IDs is not disabled. Each line ORs
                // onto the previous result, and the driver call is on the left of the OR, so all
                // six are queried on the first read.
                if (!_IsRegisteredSuccessful.HasValue)
                {
                    _IsRegisteredSuccessful = !OmniDrivers.DisabledDrivers(OmnityPluginsIDs.SDMCalibration);
                    _IsRegisteredSuccessful = !OmniDrivers.DisabledDrivers(OmnityPluginsIDs.SDMCalibrationOrthographic) || _IsRegisteredSuccessful.Value;
                    _IsRegisteredSuccessful = !OmniDrivers.DisabledDrivers(OmnityPluginsIDs.SDMCalibrationStereoTwoPass) || _IsRegisteredSuccessful.Value;
                    _IsRegisteredSuccessful = !OmniDrivers.DisabledDrivers(OmnityPluginsIDs.SDMCalibrationStereoOrthoPerspective) || _IsRegisteredSuccessful.Value;
                    _IsRegisteredSuccessful = !OmniDrivers.DisabledDrivers(OmnityPluginsIDs.OmnitySDMScreenManager) || _IsRegisteredSuccessful.Value;
                    _IsRegisteredSuccessful = !OmniDrivers.DisabledDrivers(OmnityPluginsIDs.ClipMapperSDM) || _IsRegisteredSuccessful.Value;
                }

                return _IsRegisteredSuccessful.Value;
            }

        }

        /// <summary>The Scalable Display (DEI) folder: SCALABLE_DISPLAY_DEI names it on this machine.</summary>
        static string DEI { get { return Environment.GetEnvironmentVariable("SCALABLE_DISPLAY_DEI") ?? @"C:\Program Files\Scalable Display\DEI"; } }

        static string MultipleScreensDefinitionFile { get { return DEI + @"\SystemData\systems.xml"; } }
        static string MultipleScreensDefinitionParentFolder { get { return DEI + @"\SystemData"; } }

        public static string directory { get { return DEI + @"\LocalCalibration\"; } }
        public static string maskDirectory { get { return DEI + @"\SystemData\DefaultSystem\Config\"; } }

        /// <summary>
        /// Textures in this list are destroyed by ClearMasks, so anything added here should not be
        /// used after that call.
        /// </summary>
        public static List<Texture2D> masks = new List<Texture2D>();

        public static void ClearMasks()
        {
            foreach (var tex in masks)
            {
                UnityEngine.Object.Destroy(tex);
            }

            masks.Clear();
        }

        static bool multipleScreens = false;

        public static SDMPROJECTOR[] GetProjectors(bool orthographic, bool checkForMultipleScreens)
        {
            // Set before the registration check, so it is updated even when the method returns
            // null.
            multipleScreens = File.Exists(MultipleScreensDefinitionFile);

            var cameraCount = 0;

            var directoryName = orthographic ? "ScalableDataOrthographic.ol" : "ScalableData.ol";

            List<string> listParentDirectory = new List<string>();

            if (!IsRegisteredSuccessful) return null;

            if (multipleScreens)
            {
                var allLinesInMultipleScreenDefinition = File.ReadAllLines(MultipleScreensDefinitionFile);
                foreach (var line in allLinesInMultipleScreenDefinition)
                {
                    // Each matching line in systems.xml names one screen; the tags are stripped
                    // and the name becomes a subfolder of SystemData.
                    if (line.ContainsCaseInsensitiveSimple("<Name>"))
                    {
                        var name = line.Replace("<Name>", "").Replace("</Name>", "").Trim();
                        string parentDirectory = Path.Combine(MultipleScreensDefinitionParentFolder, name);
                        listParentDirectory.Add(parentDirectory);
                    }
                }
            }
            else
            {
                listParentDirectory.Add(directory);
            }

            List<Projector> projectors = new List<Projector>();

            for (int i = 0; i < listParentDirectory.Count; i++)
            {
                var parentDirectory = listParentDirectory[i];

                var maskParentDirectory = maskDirectory;

                List<bool> mask = new List<bool>();

                if (multipleScreens)
                {
                    mask = GetActiveProjectorMask(Path.Combine(parentDirectory, "Config/SDTOptions.txt"));
                    maskParentDirectory = Path.Combine(parentDirectory, "LastCalibration");
                    parentDirectory = Path.Combine(parentDirectory, "LastCalibration");
                }

                cameraCount = 0;

                // In multiple-screen mode these matches, minus any AlphaPrecursors file, give the
                // camera count that sets the column width. In single-screen mode cameraCount stays
                // 0, and the rectangles built below are replaced after the loop.
                var files = Directory.GetFiles(parentDirectory, directoryName + "*");

                if (multipleScreens)
                {
                    mask.Clear();

                    foreach (var file in files)
                    {
                        if (!file.ContainsCaseInsensitiveSimple("AlphaPrecursors"))
                        {
                            cameraCount++; 
                            mask.Add(true);
                        }
                    }
                }

                // Example: two screens with three cameras each give a row height of 0.5 and a
                // column width of 1/3.
                var verticalRatio = (1.0f / listParentDirectory.Count);
                var horizontalRatio = (1.0f / cameraCount);

                int projectorIndex = 0;

                // Indices 0 to 31 are probed. Missing files are skipped, and projectorIndex counts
                // only the files found, so the columns stay packed with no gaps.
                for (int c = 0; c < 32; c++)
                {
                    string file;

                    if (multipleScreens)
                    {
                        file = Path.Combine(parentDirectory, directoryName + c);
                    }
                    else
                    {
                        // Single-screen names are ScalableData.ol for index 0, then
                        // ScalableData.ol_1, ScalableData.ol_2 and so on. Multiple-screen names
                        // append the index directly, as in ScalableData.ol0.
                        file = c == 0 ? Path.Combine(parentDirectory,directoryName) : Path.Combine(parentDirectory, directoryName + "_" + c);
                    }

                    if (File.Exists(file))
                    {
                        var maskPath = Path.Combine(maskParentDirectory, "ProjectorInputMask" + c + ".png");

                        // A missing mask is only logged; its path is still passed to the
                        // projector.
                        if (!File.Exists(maskPath))
                        {
                            Debug.Log("FILE NOT FOUND " + maskPath);
                            Debug.Log("We should just not use this for now..." + maskPath);
                        }

                        // Rows are counted from the bottom, so the first screen is at the top.
                        // With two screens, screen 0 gets y = (2-0-1)*0.5 = 0.5 and screen 1 gets
                        // y = 0.
                        var y = (listParentDirectory.Count - i - 1) * verticalRatio;
                        var x = projectorIndex;
                        projectors.Add(new Projector(file, new Rect(horizontalRatio * projectorIndex, y, horizontalRatio, verticalRatio), maskPath, i, x));
                        projectorIndex++;
                    }
                }
            }

            if (!multipleScreens)
            {
                // Single-screen layout: the projectors split the full height into equal columns.
                // For example, with 4 projectors the third gets (0.5, 0, 0.25, 1).
                for (int i = 0; i < projectors.Count; i++)
                {
                    cameraCount = projectors.Count;
                    float h = 1.0f;
                    float w = 1.0f / cameraCount;
                    float y = 0;

                    projectors[i].rect = new Rect(w * i, y, w, h);
                }
            }

            return projectors.ToArray();
        }

        /// <summary>
        /// Returns an empty list when not registered. Otherwise every line containing DisplayUse
        /// adds one entry per space-separated token, and a second such line appends to the same
        /// list.
        /// </summary>
        public static List<bool> GetActiveProjectorMask(string filename)
        {
            List<bool> mask = new List<bool>();

            if (!IsRegisteredSuccessful) return mask;

            var allLines = File.ReadAllLines(filename);

            foreach (var line in allLines)
            {
                if (line.Contains("DisplayUse"))
                {
                    var lineContent = line.Replace("DisplayUse = ", "");
                    var strings = lineContent.Split(' ');

                    foreach (var str in strings)
                    {
                        // Only the exact token "1" counts as active. For "DisplayUse = 1 0 1" the
                        // result is true, false, true, and the empty tokens left by doubled spaces
                        // become false.
                        if (str == "1")
                        {
                            mask.Add(true);
                        }
                        else
                        {
                            mask.Add(false);
                        }
                    }
                }
            }

            return mask;
        }
    }
}
