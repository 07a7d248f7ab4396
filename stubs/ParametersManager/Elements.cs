// Stand-in for the frame's parameter manager: the elements of a parameter model (models,
// configurations, parameters, groups), each found by its path "MDL#..|CFG#..|PRM#..|ATB#..".
using System.Collections.Generic;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;

namespace ParametersManager.Valorizations
{
    public interface IElement
    {
        string Id { get; }

        /// <summary>
        /// Id of the parameter model element that holds this element.
        /// </summary>
        string PMId { get; }

        string Path { get; }

        IElement Parent { get; }
    }

    /// <summary>
    /// An element whose path is its parent's path followed by its own prefix and id.
    /// </summary>
    public class Element : IElement
    {
        private readonly string pathPrefix;

        public Element(string pathPrefix, string id, string pmId, IElement parent)
        {
            this.pathPrefix = pathPrefix;
            Id = id;
            PMId = pmId;
            Parent = parent;
        }

        public string Id { get; private set; }

        public string PMId { get; private set; }

        public IElement Parent { get; private set; }

        public string Path
        {
            get { return (Parent == null ? string.Empty : Parent.Path + "|") + pathPrefix + Id; }
        }
    }
}

namespace ParametersManager.Valorizations.Model
{
    public interface IModel
    {
        IConfiguration GetConfiguration(string configurationId);

        IGroup GetGroup(string groupId);
    }

    public class Model : Element, IModel
    {
        public Model(string id, string pmId)
            : base("MDL#", id, pmId, null)
        {
            Configurations = new Dictionary<string, Configuration>();
            Groups = new Dictionary<string, Group>();
        }

        public Dictionary<string, Configuration> Configurations { get; private set; }

        public Dictionary<string, Group> Groups { get; private set; }

        public IConfiguration GetConfiguration(string configurationId)
        {
            Configuration configuration;
            return configurationId != null && Configurations.TryGetValue(configurationId, out configuration) ? configuration : null;
        }

        public IGroup GetGroup(string groupId)
        {
            Group group;
            return Groups.TryGetValue(groupId, out group) ? group : null;
        }
    }
}

namespace ParametersManager.Valorizations.Configurations
{
    public interface IConfiguration
    {
        IParameter GetParameter(string parameterId);

        IEnumerable<IParameter> GetParameters();
    }

    public class Configuration : Element, IConfiguration
    {
        public Configuration(string id, IElement model)
            : base("CFG#", id, model.PMId, model)
        {
            Parameters = new Dictionary<string, Parameter>();
        }

        public Dictionary<string, Parameter> Parameters { get; private set; }

        public IParameter GetParameter(string parameterId)
        {
            Parameter parameter;
            return Parameters.TryGetValue(parameterId, out parameter) ? parameter : null;
        }

        public IEnumerable<IParameter> GetParameters()
        {
            return Parameters.Values;
        }
    }
}

namespace ParametersManager.Valorizations.Parameters
{
    public interface IParameter : IElement
    {
        IExtendedAttribute GetAttribute(string attributeId);
    }

    public class Parameter : Element, IParameter
    {
        public Parameter(string id, IElement configuration, string unit)
            : base("PRM#", id, configuration.PMId, configuration)
        {
            Unit = unit;
            Attributes = new Dictionary<string, ExtendedAttribute>();
        }

        /// <summary>
        /// Unit of the parameter's numeric values, "" for none.
        /// </summary>
        public string Unit { get; private set; }

        public Dictionary<string, ExtendedAttribute> Attributes { get; private set; }

        public IExtendedAttribute GetAttribute(string attributeId)
        {
            ExtendedAttribute attribute;
            return Attributes.TryGetValue(attributeId, out attribute) ? attribute : null;
        }
    }
}

namespace ParametersManager.Valorizations.Groups
{
    public interface IGroup
    {
        IList<IParameter> GetParameters();
    }

    public class Group : IGroup
    {
        private readonly List<IParameter> parameters;

        public Group(List<IParameter> parameters)
        {
            this.parameters = parameters;
        }

        public IList<IParameter> GetParameters()
        {
            return parameters;
        }
    }
}
