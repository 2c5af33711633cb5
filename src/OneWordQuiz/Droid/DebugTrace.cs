/*
 * Implements the MvvmCross IMvxTrace interface with bodies that write nothing, so any trace call
 * routed to this class produces no output.
 */
using System;

using MvvmCross.Platform.Platform;

namespace OneWordQuiz.Droid
{
    public class DebugTrace
        : IMvxTrace
    {
        public void Trace(MvxTraceLevel level,
                          string tag, Func<string> message)
        {
        }

        public void Trace(MvxTraceLevel level,
                    string tag, string message)
        {
        }

        public void Trace(MvxTraceLevel level,
                    string tag, string message, params object[] args)
        {
            try
            {
            }
            catch (FormatException)
            {
                // This call goes back into this same params overload, with level and message
                // passed as the format arguments.
                Trace(MvxTraceLevel.Error, tag,
                      "Exception during trace of {0} {1}", level, message);
            }
        }
    }
}
