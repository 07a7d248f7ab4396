// Stand-in for the frame's parameter manager: the brick the kernel provides under the parameter
// model id, its port that finds attributes by path, and the loader of the device description
// file kept in stubs/ (JSON: a model holds configurations, a configuration named by a text is a
// copy of that one, and an array is a group of the first configuration's parameters).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Attributes.Ranges;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;

namespace ParametersManager.Architecture
{
    public class ParametersManagerBrick
    {
        public readonly ParameterManagerPort parameterManagerPort;

        public ParametersManagerBrick(ParameterManagerPort parameterManagerPort)
        {
            this.parameterManagerPort = parameterManagerPort;
        }
    }

    public class ParameterManagerPort
    {
        private readonly Dictionary<string, Model> models;

        public ParameterManagerPort(IEnumerable<Model> models)
        {
            this.models = models.ToDictionary(model => model.Id);
        }

        public IModel GetModel(string modelId)
        {
            Model model;
            return models.TryGetValue(modelId, out model) ? model : null;
        }

        /// <summary>
        /// The attribute at "MDL#model|CFG#configuration|PRM#parameter|ATB#attribute", or null.
        /// </summary>
        public IAttribute GetAttribute(string path)
        {
            string[] ids = path.Split('|').Select(part => part.Substring(part.IndexOf('#') + 1)).ToArray();
            IModel model = ids.Length == 4 ? GetModel(ids[0]) : null;
            IConfiguration configuration = model == null ? null : model.GetConfiguration(ids[1]);
            IParameter parameter = configuration == null ? null : configuration.GetParameter(ids[2]);
            return parameter == null ? null : parameter.GetAttribute(ids[3]);
        }
    }
}

namespace ParametersManager
{
    public static class DeviceDescriptionLoader
    {
        private static readonly string[] ScaledAttributeIds = { "Value", "MinValue", "MaxValue", "FactoryValue" };

        /// <summary>
        /// Reads the device description into a parameter manager brick whose elements carry pmId.
        /// </summary>
        public static ParametersManagerBrick Load(string path, string pmId)
        {
            JsonDocumentOptions options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip };
            using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(path), options))
            {
                List<Model> models = new List<Model>();
                foreach (JsonProperty modelEntry in document.RootElement.EnumerateObject())
                {
                    Model model = new Model(modelEntry.Name, pmId);
                    foreach (JsonProperty entry in modelEntry.Value.EnumerateObject())
                    {
                        if (entry.Value.ValueKind == JsonValueKind.Array)
                        {
                            IConfiguration first = model.Configurations.Values.First();
                            model.Groups.Add(entry.Name, new Group(entry.Value.EnumerateArray().Select(id => first.GetParameter(id.GetString())).ToList()));
                        }
                        else
                        {
                            JsonElement parameters = entry.Value.ValueKind == JsonValueKind.String
                                ? modelEntry.Value.GetProperty(entry.Value.GetString())
                                : entry.Value;
                            model.Configurations.Add(entry.Name, LoadConfiguration(entry.Name, parameters, model));
                        }
                    }

                    models.Add(model);
                }

                return new ParametersManagerBrick(new ParameterManagerPort(models));
            }
        }

        /// <summary>
        /// A parameter is an object of attributes; its "unit" is the unit of its numeric values.
        /// </summary>
        private static Configuration LoadConfiguration(string id, JsonElement parameters, Model model)
        {
            Configuration configuration = new Configuration(id, model);
            foreach (JsonProperty parameterEntry in parameters.EnumerateObject())
            {
                JsonElement unit;
                Parameter parameter = new Parameter(parameterEntry.Name, configuration,
                    parameterEntry.Value.TryGetProperty("unit", out unit) ? unit.GetString() : string.Empty);
                foreach (JsonProperty attributeEntry in parameterEntry.Value.EnumerateObject().Where(entry => entry.Name != "unit"))
                {
                    parameter.Attributes.Add(attributeEntry.Name, LoadAttribute(attributeEntry.Name, attributeEntry.Value, parameter));
                }

                configuration.Parameters.Add(parameter.Id, parameter);
            }

            return configuration;
        }

        /// <summary>
        /// A number is a raw numeric value, a text a label, a bool a flag, and an object
        /// {"code", "items", "forbidden"} an enumeration that allows its items less the forbidden codes.
        /// </summary>
        private static ExtendedAttribute LoadAttribute(string id, JsonElement value, Parameter parameter)
        {
            switch (value.ValueKind)
            {
                case JsonValueKind.Number:
                    return new NumericAttribute(id, parameter, value.GetInt64(), ScaledAttributeIds.Contains(id));
                case JsonValueKind.String:
                    return new ExtendedAttribute(id, parameter, value.GetString());
                case JsonValueKind.Object:
                    Dictionary<long, string> items = value.GetProperty("items").EnumerateObject()
                        .ToDictionary(item => long.Parse(item.Name, CultureInfo.InvariantCulture), item => item.Value.GetString());
                    UInt32EnumAttribute enumeration = new UInt32EnumAttribute(id, parameter, value.GetProperty("code").GetUInt32(), items);
                    enumeration.Range = new AttributeRange();
                    enumeration.Range.AllowedValues.Add(new SetRange(items.Keys));
                    JsonElement forbidden;
                    if (value.TryGetProperty("forbidden", out forbidden))
                    {
                        enumeration.Range.ForbiddenValues.Add(new SetRange(forbidden.EnumerateArray().Select(code => code.GetInt64())));
                    }

                    return enumeration;
                default:
                    return new ExtendedAttribute(id, parameter, value.GetBoolean());
            }
        }
    }
}
