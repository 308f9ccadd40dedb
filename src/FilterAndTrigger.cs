/*
 * Applies optional trigger detection and then viewer filtering to decoded events, as set by a
 * CDecoderOptions instance. FilterTriggerEvent runs TriggerEvent, then FilterEvent, each only when
 * enabled, and subclasses decide visibility through CompareEvenType. Trigger state lives in
 * Options.TriggerFound, and the first-event and current-date fields are static, shared by every
 * instance.
 */
#region namespaces

using System.Collections.Generic;
using DecodeUtils.Events;
using MPModel.Enums;

#endregion

namespace DecodeUtils
{
    public abstract class FilterAndTrigger
    {
        public static bool FirstEventFound;
        public static double DateFirstEvent;
        public static double CurrentDateEvent;

        protected CDecoderOptions Options;
        protected bool IsPowerOn;
        protected bool IsPowerOff;

        public FilterAndTrigger(CDecoderOptions option)
        {
            Options = option;
        }

        protected abstract bool CompareEvenType(CEvent eventBase);

        /// <summary>
        /// With no options the event passes through untouched. Trigger runs before filter, so an
        /// event flagged IsTrigger keeps that flag even when the filter hides it.
        /// </summary>
        public virtual CEvent FilterTriggerEvent(CEvent eventBase, bool isLowLevel = false)
        {
            if (Options == null)
            {
                return eventBase;
            }

            var ev = eventBase;

            if (Options.ActivateTrigger)
                ev = TriggerEvent(ev, Options.TriggerCondition, Options.ByteTrigger, Options.MaskTrigger,
                                  Options.ErrorTrigger, Options.FieldTrigger, Options.DetectionFrameTrigger);

            if (Options.ActivateFilter)
                ev = FilterEvent(ev);

            return ev;
        }

        protected virtual CEvent FilterEvent(CEvent eventBase)
        {
            // An event without a type yields null, so FilterTriggerEvent can return null when
            // filtering is on.
            if (eventBase.EventType == null)
            {
                return null;
            }

            var ev = eventBase;
            ev.ShowInViewerFilter = CompareEvenType(eventBase);

            // Only the first event that passes the filter sets DateFirstEvent; CurrentDateEvent
            // below follows every typed event, shown or hidden.
            if (FirstEventFound == false && ev.ShowInViewerFilter)
            {
                FirstEventFound = true;
                DateFirstEvent = eventBase.EventDate;
            }

            CurrentDateEvent = eventBase.EventDate;

            return ev;
        }

        protected virtual CEvent TriggerEvent(CEvent eventBase, ETriggerCondition triggerCondition, string byteTrigger,
                                      string maskTrigger, List<string> errorTrigger, List<string> fieldTrigger, List<string> detectionFrame)
        {
            // Without single-trigger mode the found flag is cleared on every call, so each
            // matching event can be flagged; in single-trigger mode only the first Byte or
            // DetectionFrame match is flagged.
            if(!Options.SingleTrigger)
            {
                Options.TriggerFound = false;
            }

            var ev = eventBase;

            // Reset events and untyped events never trigger.
            if (eventBase == null || 
                eventBase.EventType == null ||
                eventBase.EventType.EventType == "Reset")
                return ev;

            switch (triggerCondition)
            {
                case ETriggerCondition.Byte:
                    var compareBytes = eventBase.CompareBytes(byteTrigger, maskTrigger, eventBase.HasCRC);
                    // Needs a CompareBytes result of zero and a selected direction: card events
                    // need "Card" in the detection list, other events need "Reader".
                    if (!Options.TriggerFound && compareBytes == 0)
                    {
                        if (eventBase.IsCard() && detectionFrame.Contains("Card") ||
                            !eventBase.IsCard() && detectionFrame.Contains("Reader"))
                        {
                                Options.TriggerFound = true;
                                ev.IsTrigger = true;
                                return ev;
                        }
                    }
                    break;

                case ETriggerCondition.Error:
                    string statusLabel = eventBase.GetEventStatusLabel();
                    if (!string.IsNullOrEmpty(statusLabel))
                    {
                        // Error triggers ignore TriggerFound: the event is flagged if its status
                        // label contains any listed error, and a non-empty label returns here
                        // whether or not one matched.
                        foreach (var error in errorTrigger)
                        {
                            if (statusLabel.Contains(error))
                            {
                                ev.IsTrigger = true;
                            }
                        }

                        return ev;
                    }
                    break;

                case ETriggerCondition.Field:
                    return ev;

                case ETriggerCondition.DetectionFrame:
                    if (!Options.TriggerFound)
                    {
                        if (eventBase.IsCard() && detectionFrame.Contains("Card") ||
                            !eventBase.IsCard() && detectionFrame.Contains("Reader"))
                        {
                            Options.TriggerFound = true;
                            ev.IsTrigger = true;
                            return ev;
                        }
                    }
                    break;
            }

            return ev;
        }
    }
}
