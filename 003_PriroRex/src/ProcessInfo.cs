/*
 * Progress record that a USB transfer updates while running and callers poll for its state.
 */
#region Public  way of showing stuf . abstracable
public class ProcessInfo
{
	public string message;
	public float percantage = 0 ;
	public bool isProcessing = false;
	public bool isFinished = false;
	public bool hasFailed = false;

}
#endregion
