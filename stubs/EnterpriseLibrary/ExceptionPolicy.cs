// Stand-in for the Enterprise Library exception handling block, which can't be had here: every
// policy writes the exception to Trace and asks the caller to notify and rethrow.
using System;
using System.Diagnostics;

namespace Microsoft.Practices.EnterpriseLibrary.ExceptionHandling
{
	public static class ExceptionPolicy
	{
		public static bool HandleException(Exception exceptionToHandle, string policyName)
		{
			Trace.WriteLine(policyName + " : " + exceptionToHandle);
			return true;
		}
	}
}
