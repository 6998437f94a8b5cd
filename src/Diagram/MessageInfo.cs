/*
 * Holds a message text and its type, both initialised empty.
 */
using System;

namespace Designer.Diagram
{
    public class MessageInfo
    {
        public string Type = "";
        public string Message = "";

        public MessageInfo()
        {
        }
    }
}
