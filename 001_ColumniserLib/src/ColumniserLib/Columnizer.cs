/*
 * Base for columnizers that emit rows, each a dictionary from column name to value, to observers.
 * Subscribe adds observers to one shared subject, and each Update passes that subject to the
 * derived UpdateCore, which pushes the rows; the base Dispose(bool) only sets the disposed flag.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;

namespace AlphaLog.Columniser
{	
	public abstract class Columnizer :
		IColumnizer
	{
		protected abstract void UpdateCore(IObserver<Dictionary<string,object>> observer);
		/// <summary>
		/// A Subject does not replay earlier rows, so observers must subscribe before Update.
		/// </summary>
		private readonly Subject<Dictionary<string,object>> subscribers = new Subject<Dictionary<string,object>>();

		protected bool disposed;		

		public abstract string Name { get; }
					
		public Columnizer(string file)
		{
			File = file;
		}
		
		public string File
		{
			get; 
			protected set;
		}
		
		/// <summary>
		/// Retrieves the name-type pairs of the columns contained in this columnizer.
		/// </summary>
		/// <returns>Name-Type pairs of columns</returns>
		public abstract Dictionary<string,Type> GetColumns();
		
		public void Dispose()
		{
			GC.SuppressFinalize(this);
			Dispose(true);
		}
		
		public IDisposable Subscribe(IObserver<Dictionary<string,object>> observer)
		{				
			return subscribers.Subscribe(observer);
		}
		
		public void Update()
		{
			UpdateCore(subscribers);
		}
		
		protected virtual void Dispose(bool disposing) 
		{
			if (!disposed) {  
				disposed = true;
			}
		}
	} //Columnizer
}
