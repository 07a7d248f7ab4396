/*
 * Routes UI requests from a display panel to a parameter-switching business model and wraps each
 * answer in a response tagged with the panel id. TreatCurrentRequest sorts a request by its
 * message type into SetInfoIdValue, GetInfoIdValue or PerformAction, and each of those picks a
 * model call by a string id. InitializePresenter must run first, because it creates the one
 * ParameterSwitchingModel that both model fields then reference. Release and unload undo the
 * model's parameter links and value-changed handlers, and RegisterLink/UnRegisterLink pass link
 * requests through to the Linker.
 */
using System;
using System.Collections.Generic;

using UIMessagesLibrary.UISpecificMessages;


using GUILibraryInterfaces.UIPresenter;
using FunctionsManager;
using GUILibraryInterfaces.UIPresenter.ModelLinking;
using ParametersManager;
using ATV71SketchviewCommon;


namespace ATV71SketchviewModel
{
	/// <summary>
	/// Presenter for one panel, holding a single model object behind two fields of different
	/// declared types.
	/// </summary>
	public class ATV71SketchviewBusinessPresenter : FunctionalBusinessPresenter
	{
		/// <summary>
		/// Matched with Contains, so the suffix may appear anywhere in a control Id; for example
		/// "Speed_SwitchingParameter_2" is sent to the switching model.
		/// </summary>
		private const string SwitchingParameterSuffix = "_SwitchingParameter";

		/// <summary>
		/// Same object as parameterSwitchingBusinessModel after InitializePresenter, typed as the
		/// base business model for the general calls.
		/// </summary>
		private ATV71SketchViewBusinessModel businessModel;

		/// <summary>
		/// Typed reference used for the calls only ParameterSwitchingModel offers and for controls
		/// whose Id carries the switching suffix.
		/// </summary>
		private ParameterSwitchingModel parameterSwitchingBusinessModel;

		#region UIPresenter Overrides

		/// <summary>
		/// Handle all the requests from the business --> DisplayPresenter --> Display
		/// requests being of the form "SetInfoId", "GetInfoId" and "PerformAction"
		/// </summary>
		public override KernelInterfaces.Techno.UiResponseMessage TreatCurrentRequest( KernelInterfaces.Techno.UiRequestMessage request )
		{
			// Stays null when the request is none of the three known message types, so such
			// requests get a null response.
			KernelInterfaces.Techno.UiResponseMessage retValue = null;

			if ( request is SetInfoRqst )
			{
				#region SetInfo requests
				SetInfoRqst receivedSetInfoReq = request as SetInfoRqst;
				retValue = SetInfoIdValue( receivedSetInfoReq.InfoId, receivedSetInfoReq.Value );
				#endregion
			}
			else if ( request is GetInfoRqst )
			{
				#region GetInfo requests
				GetInfoRqst receivedGetInfoReq = request as GetInfoRqst;
				retValue = GetInfoIdValue( receivedGetInfoReq.InfoId );
				#endregion
			}
			else if ( request is PerformActionRqst )
			{
				PerformActionRqst receivedPerformActionReq = request as PerformActionRqst;
				retValue = PerformAction( receivedPerformActionReq.ActionId, receivedPerformActionReq.Arguments );
			}

			return retValue;
		}

		/// <summary>
		/// Initializes the presenter
		/// </summary>
		public override bool InitializePresenter( string panelId )
		{
			// Every response built later is constructed with this id.
			this.panelId = panelId;
			// Both fields must be set before any request, release or notification arrives, or the
			// model calls dereference null.
			parameterSwitchingBusinessModel = new ParameterSwitchingModel(this);
			businessModel = parameterSwitchingBusinessModel;
			return true;
		}

		/// <summary>
		/// Called prior to the destruction of the UIPresenter
		/// </summary>
		public override bool ReleasePresenter()
		{
			// Performs the same unlinking as the "UnregisterLinker" action.
			businessModel.UnlinkDeviceParameters();

			businessModel.UnlinkLIAssignableParameters();

			return true;
		}

		/// <summary>
		/// Receive from the Linker a notification that the linked object has changed.
		/// Forward the notification to the Business (FACA), that could not get it by itself.
		/// </summary>
		/// <param name="objectId"></param>
		/// <param name="newValue"></param>
		public override void NotificationLinkedDataHasChanged( object objectId, object newValue )
		{
			// Notifications without an object id are dropped instead of being forwarded to the
			// model.
			if ( objectId != null )
			{
				parameterSwitchingBusinessModel.OnNotificationLinkedDataHasChanged( objectId, newValue );
			}
		}

		#endregion


		internal string PanelId
		{
			get { return panelId; }
		}

		internal ArchitectureLayer.Architecture.IKernel Kernel
		{
			get { return kernel; }
		}

		#region Member functions

		#region Release and Destructor
		/// <summary>
		/// Handlers are unregistered from the model before the base unload runs.
		/// </summary>
		public override void Unload()
		{
			//Unregister the OnValueChanged events
			parameterSwitchingBusinessModel.UnregisterValueChangedHandlers();

			//then execute the inherited function
			base.Unload();
		}
		#endregion

		//Usefull if it is not a device or the Linker try to get a pointer not up-to-date
		//Inform the linker that this object should be linked at very beginning of next deviceCycle
		internal void RegisterLink(object objectId, string globalDataPath)
		{
			//Inform the linker that this object should be linked at very beginning of next deviceCycle
			Linker.RegisterLink( objectId, globalDataPath );
		}

		/// <summary>
		/// Counterpart of RegisterLink, removing the object from the Linker.
		/// </summary>
		internal void UnRegisterLink(object objectToUnlink)
		{
			Linker.UnRegisterLink( objectToUnlink );
		}

		private KernelInterfaces.Techno.UiResponseMessage GetInfoIdValue(string infoId)
		{
			GetInfoRsp getInfoRsp;

			#region Generic requests
			// The response carries the requested id even when the id is not recognised.
			getInfoRsp = new GetInfoRsp(panelId);
			getInfoRsp.InfoId = infoId;
			#endregion

			// Unknown ids fall to default and return the response without assigning Value.
			switch (infoId)
			{
				case "ExecuteAutotune":
					getInfoRsp.Value = businessModel.ExecuteAutotune();
					break;
				case "GetSupportedSettingParameters":
					getInfoRsp.Value = parameterSwitchingBusinessModel.GetParametersList(parameterSwitchingBusinessModel.SettingParameterShortLabels);
					break;
				default:
					break;
			}
			return getInfoRsp;
		}

		private KernelInterfaces.Techno.UiResponseMessage SetInfoIdValue(string infoId, object newValue)
		{
			SetInfoRsp setInfoRsp;
            SketchviewControlInfo receivedControl;
            object[] receivedParameters;

			#region Generic requests
			setInfoRsp = new SetInfoRsp(panelId);
			setInfoRsp.InfoId = infoId;
			#endregion

			// Unknown ids leave Success unassigned in the returned response.
			switch (infoId)
			{
				case "Initialize":
					setInfoRsp.Success = parameterSwitchingBusinessModel.Initialize(
					                           					               newValue as Dictionary<string, SketchviewControlInfo>);
					break;
				case "MarkParameterValidatedStatusChanged":
					#region
					receivedParameters = (newValue as object[]);
					// Needs exactly two elements, a SketchviewControlInfo then a bool;
					// short-circuiting means receivedControl is assigned only after the array
					// checks pass.
					if ((receivedParameters != null) && (receivedParameters.Length == 2) 
					    && (receivedParameters[1] is bool) && (receivedControl = receivedParameters[0] as SketchviewControlInfo) != null)
					{
						// Controls whose Id contains the switching suffix go to the switching
						// model, all others through the base reference.
						if(receivedControl.Id.Contains(SwitchingParameterSuffix))
						  	parameterSwitchingBusinessModel.MarkParameterValidatedStatusChanged(receivedControl,
						  	                                                                  		 (bool)receivedParameters[1]);
						else
						  	businessModel.MarkParameterValidatedStatusChanged(receivedControl, (bool)receivedParameters[1]);
					
						// Success is set only when the arguments matched; malformed input returns
						// the response untouched.
						setInfoRsp.Success = true;
					}
					#endregion
					break;
				case "RestorePreviouslyValidatedNumericValue":
					#region
					// Arguments that are not a SketchviewControlInfo skip the restore and leave
					// Success unassigned.
					if((receivedControl = newValue as SketchviewControlInfo) != null)
					{
						if(receivedControl.Id.Contains(SwitchingParameterSuffix))
							parameterSwitchingBusinessModel.RestorePreviouslyValidatedNumericValue(receivedControl);
						else
							businessModel.RestorePreviouslyValidatedNumericValue(receivedControl);
					
						setInfoRsp.Success = true;
					}
					#endregion
					break;
				default:
					break;
			}
			return setInfoRsp;
		}

		private KernelInterfaces.Techno.UiResponseMessage PerformAction(string actionId, object arguments)
		{
			PerformActionRspExt performActionRsp;
            SketchviewControlInfo receivedControl;
            object[] receivedParameters;

			// The response is built before dispatch so every path returns one tagged with panelId.
			performActionRsp = new PerformActionRspExt(panelId);
			// Success starts false. It becomes true only when the model returns a non-null Result,
			// so an unknown action id or a null result reports failure.
			performActionRsp.Success = false;

			// The argument type chooses the switch: a SketchviewControlInfo selects the control
			// actions, anything else the second group, so "GetCurrentValue" sent with an int
			// matches neither and returns failure.
			if ((receivedControl = arguments as SketchviewControlInfo) != null)
			{
				#region All arguments cases for SketchviewControlInfo
				switch (actionId)
				{
					case "GetIncrementedEditModeValue":
						// The control's Value is passed as text, so Value must be non-null here.
						performActionRsp.Result = businessModel.GetIncrementedEditModeValue(receivedControl.ParameterCode, receivedControl.Value.ToString());
						break;
					case "GetDecrementedEditModeValue":
						performActionRsp.Result = businessModel.GetDecrementedEditModeValue(receivedControl.ParameterCode, receivedControl.Value.ToString());
						break;
					case "GetEditModeValue":
						#region
						// Same suffix rule as the SetInfo requests decides which reference serves
						// the edit value.
						if(receivedControl.Id.Contains(SwitchingParameterSuffix))
							performActionRsp.Result = parameterSwitchingBusinessModel.GetEditModeValue(receivedControl);
						else
							performActionRsp.Result = businessModel.GetEditModeValue(receivedControl);
						
						#endregion
						break;
					case "GetSafetyMessage":
						performActionRsp.Result = businessModel.GetSafetyMessage(receivedControl.ParameterCode);
						break;
					case "GetCurrentValue":
						performActionRsp.Result = businessModel.GetCurrentValue(receivedControl.ParameterCode);
						break;
					case "GetDefaultValue":
						performActionRsp.Result = businessModel.GetDefaultValue(receivedControl.ParameterCode);
						break;   
					case "GetShortLabel":
						performActionRsp.Result = businessModel.GetShortLabel(receivedControl.ParameterCode);
						break;
					case "GetMaximumEditModeValue":
						performActionRsp.Result = businessModel.GetMaximumEditModeValue(receivedControl.ParameterCode);
						break;
					case "GetMinimumEditModeValue":
						performActionRsp.Result = businessModel.GetMinimumEditModeValue(receivedControl.ParameterCode);
						break;
					case "GetCodeOfEnumeration":
						// The control's Value is passed as text to look up the code of that
						// enumeration entry.
						performActionRsp.Result = businessModel.GetCodeOfEnumeration(receivedControl.ParameterCode,
					                                                               	receivedControl.Value.ToString());
						break;
					case "GetDisplayedValueOfCode":
						performActionRsp.Result = businessModel.GetDisplayedValueOfCode(receivedControl.ParameterCode,
					                                                                  	receivedControl.Value.ToString());
						break;
				}
				#endregion
			}
			else
			{
				#region All arguments cases for numeric value
				switch (actionId)
				{
					case "WriteEditModeValue":
						#region
						//We need all arguments :
						//SketchviewControlInfo to write in the associated variable of the associated device (parameter)
						//boolean to know if we have to store the value or nor (edit or validate)
						receivedParameters = (arguments as object[]);
						// Requires a two-element array of a SketchviewControlInfo and a bool; the
						// bool chooses between editing and validating the value.
						if ((receivedParameters != null) && (receivedParameters.Length == 2) && ((receivedControl = receivedParameters[0] as SketchviewControlInfo) != null)
							&& (receivedParameters[1] is bool))
						{
							if(receivedControl.Id.Contains(SwitchingParameterSuffix))
								  performActionRsp.Result = parameterSwitchingBusinessModel.WriteEditModeValue(receivedControl,
							                                                                      (bool)receivedParameters[1]);
							else
								  performActionRsp.Result = businessModel.WriteEditModeValue(receivedControl,
								                                                             	(bool)receivedParameters[1]);
						}
						else
							performActionRsp.Result = null;
						
						#endregion
						break;
					case "GetAssignedParameterText":
						#region
						// Non-int arguments leave Result null, which reports failure.
						if (arguments is int)
						{
							performActionRsp.Result = parameterSwitchingBusinessModel.GetAssignedParameterText((int)arguments);
						}
						#endregion
						break;
					case "GetAssignedParameterAddress":
						#region
						// A non-string argument reaches the model as null through the as cast.
						performActionRsp.Result = parameterSwitchingBusinessModel.GetAssignedParameterAddress(arguments as string);
						#endregion
						break;
					case "AddSwitchingParameter":
						#region
						//We need all arguments :
						//string id to set in the created variable
						//Parameters parameters to set on the created variable
						receivedParameters = (arguments as object[]);
						// Only the second element's type is checked; a non-string first element is
						// passed on as null.
						if ((receivedParameters != null) && (receivedParameters.Length == 2) && (receivedParameters[1] is ParameterSet))
						{
							performActionRsp.Result = parameterSwitchingBusinessModel.AddSwitchingParameter(receivedParameters[0] as string,
							                                                                        	 (ParameterSet)receivedParameters[1]);
						}
						#endregion
						break;
					case "RemoveSwitchingParameter":
						#region
						//We need only the Address as argument
						performActionRsp.Result = parameterSwitchingBusinessModel.RemoveSwitchingParameter(arguments as string);
						#endregion
					    break;
				    case "AddUserSwitchingParameter":
				        // A non-string argument reaches the model as null.
				        performActionRsp.Result = parameterSwitchingBusinessModel.AddUserSwitchingParameter(arguments as string);
				        break;
				    case "RemoveUserSwitchingParameter":
				        performActionRsp.Result = parameterSwitchingBusinessModel.RemoveUserSwitchingParameter(arguments as string);
				        break;
					// Result is never set for this action, so the response reports Success false
					// even after the unlinking runs.
					case "UnregisterLinker":
						#region
						//De-initialize all the linked parameters
						businessModel.UnlinkDeviceParameters();
						businessModel.UnlinkLIAssignableParameters();
						#endregion
						break;
				}
				#endregion
			}

			//Reponse parameters treatment
			if (performActionRsp.Result != null)
				performActionRsp.Success = true;
			// Success is true exactly when some branch produced a non-null Result.
			return performActionRsp;
		}
		#endregion
	}
}
