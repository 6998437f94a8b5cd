/*
 * Callback contract that passes a command name, unsigned result code, key dictionary and value
 * list, plus optional progress and message arguments, to an observer.
 */
using System.Collections.Generic;

namespace Designer.Sequence {
    //====================================
    // interface
    //
    // ISequenceObserver
    internal interface ISequenceObserver {
        bool SequenceNotify(string cmd, uint resultCode, Dictionary<string, object> key,
            List<Dictionary<string, object>> vals, int progress = 0, string msg = "");
    }
    //====================================
}
