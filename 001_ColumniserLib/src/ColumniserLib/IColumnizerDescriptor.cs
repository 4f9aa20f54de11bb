using System.ComponentModel.Composition;
using System.Linq;

namespace AlphaLog.Columniser
{
	/// <summary>
	/// Provides a means to create IColumnizer implementations
	/// </summary>
	public interface IColumnizerDescriptor
	{							
		/// <summary>
		/// Examines a file and returns a value indicating if the given file can be handled by this descriptor
		/// </summary>
		/// <param name="filePath">File to examine</param>
		/// <returns>True if the file type is supported</returns>
		bool CanColumnize(string filePath);
				
		/// <summary>
		/// Creates a Columnizer from the given file.
		/// </summary>
		/// <param name="filePath">File to examine</param>
		/// <returns>Columniser instance</returns>
		IColumnizer Create(string filePath);
	} //IColumnizerDescriptor
} //AlphaLog.Columniser
