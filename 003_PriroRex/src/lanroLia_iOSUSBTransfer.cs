/*
 * Runs an external iOS sync tool as a hidden process to copy a tour over USB, and tracks progress
 * in a fresh ProcessInfo that callers poll through getProcessInfo. Both output streams feed
 * OutputHandler, which parses progress lines. ExitedHandler and the end-of-stream line settle the
 * final state, and the handlers run on background threads.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using UnityEngine;


public class lanroLia_iOSUSBTransfer : MonoBehaviour, lanroLia_iUSBFileTransfer  {
	/// <summary>
	/// Null until sendTourViaUSB first runs; replaced on each call.
	/// </summary>
	private ProcessInfo currentInfo;
	private Process currentSyncProcess;

	public ProcessInfo getProcessInfo(){
	
		return this.currentInfo;
	
	}

	public void sendTourViaUSB(string localTourPath,string tourName,string clientID, string bundleIdentifier){
		String syncAppPath = lanroLia_SceneManager.RootFilePath + "/tools/ios_sync/IOSSingleSync.exe";
		currentSyncProcess = new Process();
		currentSyncProcess.StartInfo.FileName = syncAppPath;

		// Arguments are the flag tokens -s, -t, -b, -c and -n, each followed by a quoted value,
		// all joined by "%_%". StripQuotes keeps a value from ending its quotes early, and the -t
		// target folder is fixed.
		string parameters = "-s%_%\""+StripQuotes(localTourPath)+"\"%_%-t%_%\"/Documents/MiteTra/\"%_%-b%_%\""+ StripQuotes(bundleIdentifier)+ "\"%_%-c%_%" + "\""+StripQuotes(clientID)+"\""+"%_%-n%_%\""+StripQuotes(tourName)+"\"";
		UnityEngine.Debug.Log("Start USB Transfer: "+parameters);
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

	private bool outputEnded;

	private void ExitedHandler(object sender, EventArgs e) {
		// Until output has ended, the final null line in OutputHandler decides the state instead.
		if (!outputEnded) return; // the end of the output finishes the transfer then
		this.currentInfo.isProcessing = false;
		if (currentInfo.percantage == 100) {
			this.currentInfo.isFinished = true;
		}
	}

	private static string StripQuotes(string value) {
		return value == null ? value : value.Replace("\"", string.Empty);
	}

	private void OutputHandler(object sender,
	                           DataReceivedEventArgs e)
	{
		string outP = e.Data;
		// A null line marks the end of output. Waiting up to one second lets HasExited below
		// report the exit.
		if (outP == null) { outputEnded = true; currentSyncProcess.WaitForExit(1000); } // the end of the output comes as the program ends
		
		if (outP != null && outP != string.Empty) {
			// "42,5_Copying" becomes 42.5 and "Copying". Text after another underscore is dropped,
			// and lines that don't parse are ignored.
			string[] values = outP.Split( '_');
			float percantage;
			if (values.Length >= 2 && float.TryParse(values[0].Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture, out percantage)) {
				this.currentInfo.percantage = percantage;
				this.currentInfo.message = values[1];
			}
		} 
		
		
		
		if (!currentSyncProcess.HasExited) {
			this.currentInfo.isProcessing = true; //for full gui update sequence
		} else {
			this.currentInfo.isProcessing = false; //for full gui update sequence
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
