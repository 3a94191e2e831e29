/*
 * Data shapes for app logging: a message with user, page, text, type and data points, and a
 * response with a result string plus success and alert flags.
 */
using System;

namespace ObteMex.models
{
    public class AppLogMessage
    {
        public enum LogType { log, error };

        LogType _Type { get; set; }
        public LogType Type
        {
            get { return _Type; }
            // Setting Type also fills the string type with the enum name, so LogType.error gives
            // "error".
            set
            {
                _Type = value;
                type = value.ToString();
            }
        }

        public int userId { get; set; }

        public string pageName { get; set; }

        public string message { get; set; }

        public string type { get; set; }

        public LabelValueObject[] dataPoints { get; set; }
    }

    public class AppLogResponse
    {
        public string response { get; set; }
        public bool success { get; set; }
        public bool displayAlert { get; set; }
    }
}
