using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

using AlphaLog.UI.Common;

namespace AlphaLog.Columniser
{
	/// <summary>
	/// Provides a means to create IColumnizer implementations
	/// </summary>
	[Export]
	public abstract class ColumnizerDescriptor<T> :
		IColumnizerDescriptor
		where T : IPersist
	{
		private bool disposed;
		private Repository<T> repository;
		
		/// <summary>
		/// Examines a file and returns a value indicating if the given file can be handled by this descriptor
		/// </summary>
		/// <param name="filePath">File to examine</param>
		/// <returns>Returns true if file contents are compatible with this columnizer, otherwise false.</returns>
		public abstract bool CanColumnize(string filePath);

		/// <summary>
		/// Derived classes must implement this factory method to create new IColumnizer instances for a given file.
		/// </summary>
		/// <param name="filePath">File from which to create the Columnizer</param>
		/// <returns>IColumnizer instance</returns>
		protected abstract IColumnizer DoCreate(string filePath);
		
		/// <summary>
		/// repository must not be null; it is queried and subscribed to immediately.
		/// </summary>
		public ColumnizerDescriptor(Repository<T> repository)
		{				
			this.repository = repository;
			// Snapshot taken at construction; RepositoryUpdated replaces it each time the
			// repository raises Updated.
			GetItems = repository.GetItems();
			// This handler keeps the descriptor reachable for as long as the repository holds the
			// event.
			repository.Updated += RepositoryUpdated;
		}

		public IEnumerable<T> GetItems
		{ get; private set; }
		
		/// <summary>
		/// Creates a Columnizer from the given file.
		/// </summary>
		/// <param name="filePath">File to examine</param>
		/// <returns>Columniser instance</returns>
		public IColumnizer Create(string filePath)
		{
			if(disposed)
				throw new ObjectDisposedException(typeof(ColumnizerDescriptor<T>).Name);
				
			return DoCreate(filePath);
		}
		
		private void RepositoryUpdated(object sender, EventArgs e)
		{
			// Reassigning the property means code that captured an earlier GetItems value keeps
			// that earlier sequence.
			GetItems = repository.GetItems();
		}
	} //ColumnizerDescriptor
} //AlphaLog.Columniser
