// Stand-in for the frame's safety messages reader: reads the safety data file, one tab-separated
// line a parameter after a header line, into SafetyParameters.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GUIDeviceLibrary.SafetyPopup
{
    public class SafetyMessages
    {
        /// <summary>
        /// Columns: parameter, mnemonic, type, title, hazard, consequence, avoidance.
        /// </summary>
        public SafetyMessages(string path)
        {
            SafetyParameters = new Dictionary<string, SafetyParameter>();
            foreach (string[] fields in File.ReadAllLines(path).Skip(1).Select(line => line.Split('\t')).Where(fields => fields.Length == 7))
            {
                SafetyParameters[fields[0]] = new SafetyParameter
                {
                    Mnemo = fields[1],
                    Category = new SafetyCategory
                    {
                        Type = (SafetyMessageType)System.Enum.Parse(typeof(SafetyMessageType), fields[2]),
                        Title = fields[3],
                        StatementOfConsequence = fields[5]
                    },
                    StatementOfHazard = fields[4],
                    StatementOfAvoidance = fields[6]
                };
            }
        }

        public enum SafetyMessageType
        {
            Danger,
            Warning,
            Caution
        }

        /// <summary>
        /// The safety entries, by parameter code.
        /// </summary>
        public Dictionary<string, SafetyParameter> SafetyParameters { get; private set; }

        public class SafetyParameter
        {
            public string Mnemo { get; set; }

            public string StatementOfAvoidance { get; set; }

            public string StatementOfHazard { get; set; }

            public SafetyCategory Category { get; set; }
        }

        public class SafetyCategory
        {
            public string StatementOfConsequence { get; set; }

            public string Title { get; set; }

            public SafetyMessageType Type { get; set; }
        }
    }
}
