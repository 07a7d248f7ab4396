// Stand-in for the configuration frame's request, answer and event messages: plain carriers of
// what the frame and a panel's presenter exchange.
using KernelInterfaces.Techno;

namespace KernelInterfaces.Techno
{
    /// <summary>
    /// A request the frame sends to a panel's presenter.
    /// </summary>
    public abstract class UiRequestMessage
    {
    }

    /// <summary>
    /// A presenter's answer to a request, for the panel that answered.
    /// </summary>
    public abstract class UiResponseMessage
    {
        protected UiResponseMessage(string panelId)
        {
            PanelId = panelId;
        }

        public string PanelId { get; private set; }
    }
}

namespace UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Asks the presenter to set the information InfoId to Value.
    /// </summary>
    public class SetInfoRqst : UiRequestMessage
    {
        public string InfoId { get; set; }

        public object Value { get; set; }
    }

    /// <summary>
    /// Asks the presenter for the information InfoId.
    /// </summary>
    public class GetInfoRqst : UiRequestMessage
    {
        public string InfoId { get; set; }
    }

    /// <summary>
    /// Asks the presenter to perform the action ActionId with Arguments.
    /// </summary>
    public class PerformActionRqst : UiRequestMessage
    {
        public string ActionId { get; set; }

        public object Arguments { get; set; }
    }

    public class SetInfoRsp : UiResponseMessage
    {
        public SetInfoRsp(string panelId)
            : base(panelId)
        {
        }

        public string InfoId { get; set; }

        public bool Success { get; set; }
    }

    public class GetInfoRsp : UiResponseMessage
    {
        public GetInfoRsp(string panelId)
            : base(panelId)
        {
        }

        public string InfoId { get; set; }

        public object Value { get; set; }
    }

    public class PerformActionRspExt : UiResponseMessage
    {
        public PerformActionRspExt(string panelId)
            : base(panelId)
        {
        }

        public bool Success { get; set; }

        public object Result { get; set; }
    }

    /// <summary>
    /// An event a presenter sends to its panel's display (the HMI).
    /// </summary>
    public class EventInfo
    {
        public EventInfo(string panelId)
        {
            PanelId = panelId;
        }

        public string PanelId { get; private set; }

        public string InfoId { get; set; }

        public object Value { get; set; }
    }
}
