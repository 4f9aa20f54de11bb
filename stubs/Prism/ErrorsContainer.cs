// Stand-in for Prism 5's ErrorsContainer<T>: only the members this project calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Practices.Prism.ViewModel
{
    public class ErrorsContainer<T>
    {
        private readonly Dictionary<string, List<T>> validationResults = new Dictionary<string, List<T>>();

        /// <summary>
        /// The callback is dropped here; Prism stores it and calls it on error changes.
        /// </summary>
        public ErrorsContainer(Action<string> raiseErrorsChanged)
        {
        }

        public bool HasErrors
        {
            get { return validationResults.Values.Any(errors => errors.Count > 0); }
        }

        public IEnumerable<T> GetErrors(string propertyName)
        {
            return validationResults.TryGetValue(propertyName ?? string.Empty, out var errors) ? errors : Enumerable.Empty<T>();
        }
    }
}
