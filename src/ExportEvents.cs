using System;

//Information on Delegates(C# reference)
//http://msdn.microsoft.com/library/en-us/csref/html/vcwlkDelegatesTutorial.asp

namespace selmeria.export
{

	/// <summary>
	/// Progress event
	/// </summary>
	/// <param name="sender">object that triggers the event</param>
	/// <param name="count">Number of operation that will be performed</param>
	/// <param name="current">Current operation in being performed</param>
	/// <param name="endProcess">End process flag</param>
	public delegate void ExportProgressEvent(ExportBase sender, int count, int current, ref bool endProcess);

	/// <summary>
	/// Simple event
	/// </summary>
	/// <param name="sender">Sender object</param>
	public delegate void ExportEvent(ExportBase sender);
}
