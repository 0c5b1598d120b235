using System;

namespace NursingWorkStation.Features.Shell
{
    /// <summary>
    /// Outcome of the startup task; HasError makes StartupViewModel show Message and close without
    /// continuing.
    /// </summary>
    public class StartupResult
    {
        public bool HasError { get; set; }

        public string Message { get; set; }

        public string ErrorCode { get; set; }
        
        public Exception StartupException { get; set; }

        // used to showcase any data the startup task returns..
        public object StartupData { get; set; }
    }
}
