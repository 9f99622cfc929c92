using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

/// <summary>
/// A REST web service: its host, credentials, preferred sender and its actions, each described by
/// an <see cref="Instruction"/>.
/// </summary>
public class RESTProviderInfo
{
    /// <summary>
    /// How to send one action: method, path template with its positional values, body template and
    /// bindings.
    /// </summary>
    public class Instruction
    {
        private Dictionary<string, object> _dataTemplate;

        public Instruction()
        {
            PathTemplate = new OrderedDictionary();
            CustomFlags = new Flags();
            BindTable = new RESTBindTable();
        }

        /// <summary>
        /// The path with positional holes: {0} takes the first PathTemplate key's value, {1} the
        /// second's.
        /// </summary>
        public string Path { get; set; }

        public string Method { get; set; }

        /// <summary>
        /// Path keys in the order of the path's holes, each with the value used when the request
        /// gives none.
        /// </summary>
        public OrderedDictionary PathTemplate { get; private set; }

        public Flags CustomFlags { get; private set; }
        public RESTBindTable BindTable { get; private set; }

        /// <summary>
        /// When set, the body is the data template with the request's values laid over it;
        /// otherwise the request's values replace the template.
        /// </summary>
        public bool ShouldMergeDataTemplate { get; set; }

        public bool NeedsAuthorization { get; set; }

        public void SetDataTemplate(Dictionary<string, object> dataTemplate)
        {
            _dataTemplate = dataTemplate;
        }

        /// <summary>
        /// A new body from the data template alone.
        /// </summary>
        public IDictionary GenerateData()
        {
            return GenerateData(null);
        }

        /// <summary>
        /// A new body for the given values; null when there are neither values nor a template.
        /// </summary>
        public IDictionary GenerateData(IDictionary values)
        {
            if (values != null && !(ShouldMergeDataTemplate && _dataTemplate != null))
            {
                return Copy(values);
            }

            if (_dataTemplate == null)
            {
                return null;
            }

            IDictionary data = Copy(_dataTemplate);
            if (values != null)
            {
                foreach (DictionaryEntry entry in values)
                {
                    data[entry.Key.ToString()] = entry.Value;
                }
            }
            return data;
        }

        private static IDictionary Copy(IDictionary source)
        {
            Dictionary<string, object> copy = new Dictionary<string, object>();
            foreach (DictionaryEntry entry in source)
            {
                copy[entry.Key.ToString()] = entry.Value;
            }
            return copy;
        }
    }

    public RESTProviderInfo(string name, string host)
    {
        Name = name;
        Host = host;
        Instructions = new Dictionary<string, Instruction>();
    }

    public RESTProviderInfo(string name, string host, string username, string password)
        : this(name, host)
    {
        Authentication = new RESTAuthentication { Username = username, Password = password };
    }

    public string Name { get; private set; }

    /// <summary>
    /// The base URL; empty means the sender's default host.
    /// </summary>
    public string Host { get; private set; }

    public RESTAuthentication Authentication { get; private set; }

    public bool HasAuthentication
    {
        get { return Authentication != null; }
    }

    /// <summary>
    /// The name of the sender that sends this provider's requests; the default sender when no
    /// sender has that name.
    /// </summary>
    public string PreferedSender { get; set; }

    /// <summary>
    /// Instructions by action name; one instruction may serve several names.
    /// </summary>
    public Dictionary<string, Instruction> Instructions { get; private set; }

    /// <summary>
    /// The action's instruction, or null.
    /// </summary>
    public Instruction GetInstruction(string action)
    {
        Instruction instruction;
        return Instructions.TryGetValue(action, out instruction) ? instruction : null;
    }

    public bool HasCustomAction(string action)
    {
        return Instructions.ContainsKey(action);
    }

    /// <summary>
    /// The action's path with its holes filled, in PathTemplate order, from pathValues or else the
    /// template's values, each escaped for a URL. Null for an unknown action.
    /// </summary>
    public string GetActionPath(string action, IDictionary pathValues)
    {
        Instruction instruction = GetInstruction(action);
        if (instruction == null)
        {
            return null;
        }

        List<object> values = new List<object>();
        foreach (DictionaryEntry entry in instruction.PathTemplate)
        {
            object value = (pathValues != null && pathValues.Contains(entry.Key)) ? pathValues[entry.Key] : entry.Value;
            values.Add(Uri.EscapeDataString(value == null ? string.Empty : value.ToString()));
        }
        return string.Format(instruction.Path, values.ToArray());
    }
}
