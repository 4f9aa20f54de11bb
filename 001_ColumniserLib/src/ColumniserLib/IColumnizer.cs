using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace AlphaLog.Columniser
{
	/// <summary>
	/// Processes a given file into named columns.  Once processed each call to Update will notify subscribers of new rows added to that columnised view.
	/// </summary>
	public interface IColumnizer : IObservable<Dictionary<string,object>>, IDisposable
	{
		/// <summary>
		/// The file being processed
		/// </summary>
		string File { get; }
		
		/// <summary>
		/// The data format being processed
		/// </summary>
		string Name { get; }
		
		/// <summary>
		/// Retrieves the name-type pairs of the columns contained in this columnizer.
		/// </summary>
		/// <returns>Name-Type pairs of columns</returns>
		Dictionary<string,Type> GetColumns();
		
		/// <summary>
		/// Invokes the IColumnizer to read a new set of rows from the file, pushing results to subscribers
		/// </summary>
		void Update();
	} //IColumnizer
}
