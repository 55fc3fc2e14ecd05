/*
 * Runs an external Android sync tool as a hidden process to copy a tour over USB, and mirrors its
 * progress into a fresh ProcessInfo that callers poll through getProcessInfo. Standard output and
 * error lines both go to OutputHandler, which parses progress. ExitedHandler and the end-of-stream
 * line settle the final state. These handlers run on background threads, not on Unity's main
 * thread.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using UnityEngine;


public class lanroLia_AndroidUSBTransfer : MonoBehaviour, lanroLia_iUSBFileTransfer {
	/// <summary>
	/// Null until sendTourViaUSB first runs; replaced on each call.
	/// </summary>
	private ProcessInfo currentInfo;
	private Process currentSyncProcess;

	public ProcessInfo getProcessInfo(){

		return this.currentInfo;

	}

	public void sendTourViaUSB(string localTourPath,string tourName,string clientID, string bundleIdentifier){

		String syncAppPath = lanroLia_SceneManager.RootFilePath + "/tools/android_sync/PortableDevices.exe";
		
		currentSyncProcess = new Process();
		currentSyncProcess.StartInfo.FileName = syncAppPath;


		// All four values are joined by "%_%" inside one pair of quotes. StripQuotes removes
		// embedded quotes, so no value can close that pair early.
		string parameters = "\""+StripQuotes(localTourPath)+"%_%"+StripQuotes(bundleIdentifier)+"%_%"+StripQuotes(tourName)+"%_%"+StripQuotes(clientID)+"\"";
		UnityEngine.Debug.Log("Start Transfer: "+parameters);
		currentSyncProcess.StartInfo.UseShellExecute = false;
		currentSyncProcess.StartInfo.RedirectStandardOutput = true;
		currentSyncProcess.StartInfo.RedirectStandardError = true;
		currentSyncProcess.StartInfo.Arguments = parameters;
		currentSyncProcess.StartInfo.CreateNoWindow = true;
		currentSyncProcess.OutputDataReceived += new DataReceivedEventHandler(OutputHandler);
		currentSyncProcess.ErrorDataReceived += new DataReceivedEventHandler(OutputHandler);
		currentSyncProcess.EnableRaisingEvents = true;
		currentSyncProcess.Exited += new EventHandler(ExitedHandler);
		
		currentInfo = new ProcessInfo ();
		outputEnded = false;
		currentInfo.isProcessing = true;
		
		currentSyncProcess.Start();
		
		currentSyncProcess.BeginOutputReadLine();
		currentSyncProcess.BeginErrorReadLine();
		
	}

	private static string StripQuotes(string value) {
		return value == null ? value : value.Replace("\"", string.Empty);
	}

	private bool outputEnded;

	private void ExitedHandler(object sender, EventArgs e) {
		// If the stream has not ended yet, the null output line in OutputHandler sets the final
		// state instead.
		if (!outputEnded) return; // the end of the output finishes the transfer then
		this.currentInfo.isProcessing = false;
		if (currentInfo.percantage == 100) {
			this.currentInfo.isFinished = true;
		}
	}

	private void OutputHandler(object sender,
	                           DataReceivedEventArgs e)
	{
		string outP = e.Data;
		if (outP == null) { outputEnded = true; currentSyncProcess.WaitForExit(1000); } // the end of the output comes as the program ends
		
		if (outP != null && outP != string.Empty) {
			// A line such as "42,5_Copying" yields percentage 42.5 and message "Copying". Text
			// after a second underscore is dropped, and lines that don't parse are ignored.
			string[] values = outP.Split( '_');
			float percantage;
			if (values.Length >= 2 && float.TryParse(values[0].Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture, out percantage)) {
				currentInfo.percantage = percantage;
				currentInfo.message = values[1];
			}
				
		} 


	
		if (!currentSyncProcess.HasExited) {
			this.currentInfo.isProcessing = true; //for full gui update sequence
		} else {
			this.currentInfo.isProcessing = false; //for full gui update sequence
			// Finished is set only for exactly 100; any lower final value leaves isFinished false.
			if (currentInfo.percantage == 100) {
			this.currentInfo.isFinished = true; //for full gui update sequence 
			}
		}
		
	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
