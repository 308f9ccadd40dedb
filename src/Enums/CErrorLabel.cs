/*
 * Turns an EErrorCode value into a human-readable label through a single static lookup that keeps
 * no state, so calls need no setup and no particular order. Most labels are the enum member name
 * split into words. A few later codes return full explanatory sentences instead. Any value the
 * switch does not list, including an integer cast to the enum that matches no member, yields an
 * empty string rather than an exception, so callers that display the result should be ready for an
 * empty label.
 */
using System;

namespace DecodeUtils.Enums
{
	/// <summary>
	/// Interprete the EErrorCode to a string.
	/// </summary>
	public class CErrorLabel
	{

		/// <summary>
		/// Give the name of an error code.
		/// </summary>
		/// <param name="errorCode">The error code the enum to interprete.</param>
		/// <returns>The name of the error.</returns>
		public static string GetErrorName(EErrorCode errorCode)
		{
			// Each case returns directly, so there is no fall-through and the matching case alone
			// decides the result. A new error code needs a case here, otherwise it reaches the
			// default and shows as an empty label.
			switch (errorCode)
			{
				// The cases up to WupBBitWUPBREQB run roughly in alphabetical order of member
				// name, and the groups after them follow the comment headers instead. Search the
				// whole switch before adding a case, because a duplicate case label is a compile
				// error.
				case EErrorCode.AnswerUnexpected:
					return "Answer Unexpected";

				case EErrorCode.ApduAnswerUnexpected:
					return "Apdu Answer Unexpected";

				case EErrorCode.ApduMinimumSize:
					return "Apdu Minimum Size";

				case EErrorCode.ApduSWUnexpected:
					return "Apdu SW Unexpected";

				case EErrorCode.ArgumentInvalid:
					return "ArgumentInvalid";

				case EErrorCode.ArgumentNull:
					return "Argument Null";

				case EErrorCode.AtqBFirstByte:
					return "AtqB First Byte";

				case EErrorCode.AtrExpectedError:
					return "Atr Expected Error";

				case EErrorCode.AttribFirstByte:
					return "Attrib First Byte";

				case EErrorCode.ComAlreadyOpen:
					return "Com Already Open";

				case EErrorCode.ComBadAddressFormat:
					return "Com Bad Address Format";

				case EErrorCode.ConnectError:
					return "Connect Error";

				case EErrorCode.ConnectionNotSpyDownloader:
					return "Connection Not Spy Downloader";

				case EErrorCode.ConversionError:
					return "Conversion Error";

				case EErrorCode.CouplerError:
					return "Coupler Error";

				case EErrorCode.CouplerUnknown:
					return "Coupler Unknown";

				case EErrorCode.DataFieldNull:
					return "Data Field Null";

				case EErrorCode.DirectoryDontExist:
					return "Directory Dont Exist";

				case EErrorCode.DivisionByZero:
					return "Division By Zero";

				// FrameNull is labelled with the words swapped, "Null Frame", so a label is not
				// always the member name; the same holds for HistoricListHigherCapacity and
				// LengthInvalid below.
				case EErrorCode.FrameNull:
					return "Null Frame";

				case EErrorCode.HistoricListHigherCapacity:
					return "Higher Capacity Historic List";

				case EErrorCode.InvalidApduStructure:
					return "Invalid Apdu Structure";

				case EErrorCode.InvalidArraySize:
					return "Invalid Array Size";

				case EErrorCode.InvalidCRC:
					return "Invalid CRC";

				case EErrorCode.InvalidLRC:
					return "Invalid LRC";

				case EErrorCode.InvalidEDC:
					return "Invalid EDC";

				case EErrorCode.InvalidFilename:
					return "Invalid Filename";

				case EErrorCode.InvalidFrameT1:
					return "Invalid FrameT1";

				case EErrorCode.InvalidOperation:
					return "Invalid Operation";

				case EErrorCode.InvalidPPS:
					return "Invalid PPS";

				case EErrorCode.InvalidProtocol:
					return "Invalid Protocol";

				case EErrorCode.InvalidVccValue:
					return "Invalid Vcc Value";

				case EErrorCode.InvalidVIH:
					return "Invalid VIH";

				case EErrorCode.LengthHistoricalBytes:
					return "Length Historical Bytes";

				case EErrorCode.LengthInvalid:
					return "Invalid Length";

				case EErrorCode.MemberNull:
					return "Member Null";

				case EErrorCode.NoFrameReceived:
					return "No Frame Received";

				case EErrorCode.None:
					return "None";

				case EErrorCode.NullCRC:
					return "Null CRC";

				case EErrorCode.OpenSequenceError:
					return "Open Sequence Error";

				case EErrorCode.OpenSimulationError:
					return "Open Simulation Error";

				case EErrorCode.OutOfRange:
					return "Out Of Range";

				case EErrorCode.ProtocolActivationFailed:
					return "Protocol Activation Failed";

				case EErrorCode.ReqBBitWUPBREQB:
					return "ReqB Bit WUPB REQB";

				case EErrorCode.ReqWupBFirstByte:
					return "Req WupB First Byte";

				case EErrorCode.Rs232Error:
					return "Rs232 Error";

				case EErrorCode.Rs232Parity:
					return "Rs232 Parity";

				case EErrorCode.Rs232StopBit:
					return "Rs232 StopBit";

				case EErrorCode.ScriptNotFound:
					return "Script Not Found";

				case EErrorCode.SerialPortEnum:
					return "Serial Port Enum";

				case EErrorCode.SocketError:
					return "Socket Error";

				case EErrorCode.SoftTimeoutExpired:
					return "Soft Timeout Expired";

				case EErrorCode.TimeoutExpired:
					return "Timeout Expired";

				case EErrorCode.UnexpectedATQA:
					return "Unexpected ATQA";

				case EErrorCode.UnexpectedATQB:
					return "Unexpected ATQB";

				case EErrorCode.UnexpectedAtr:
					return "Unexpected Atr";

				case EErrorCode.UnexpectedAttrib:
					return "Unexpected Attrib";

				case EErrorCode.UnexpectedCardStatus:
					return "Unexpected Card Status";

				case EErrorCode.UnexpectedConfigInterface:
					return "Unexpected Config Interface";

				case EErrorCode.UnexpectedConnectionType:
					return "Unexpected Connection Type";

				case EErrorCode.UnexpectedEvent:
					return "Unexpected Event";

				case EErrorCode.UnexpectedExtendedCapability:
					return "Unexpected Extended Capability";

				case EErrorCode.UnexpectedFrame:
					return "Unexpected Frame";

				case EErrorCode.UnexpectedMB:
					return "Unexpected MB";

				case EErrorCode.UnexpectedReceivedNb:
					return "Unexpected Received Nb";

				case EErrorCode.UnexpectedReturnCode:
					return "Unexpected Return Code";

				case EErrorCode.UnexpectedSyncId:
					return "Unexpected Sync Id";

				case EErrorCode.UnexpectedUnit:
					return "Unexpected Unit";

				case EErrorCode.UnexpectedValue:
					return "Unexpected Value";

				case EErrorCode.UsbBadSN:
					return "USB Bad SN";

				case EErrorCode.UsbError:
					return "USB Error";

				case EErrorCode.UsbMultiple:
					return "USB Multiple";

				case EErrorCode.UsbNone:
					return "USB None";

				case EErrorCode.UsbUnableConnect:
					return "USB Unable Connect";

				case EErrorCode.WaitPowerOnTimeout:
					return "Wait Power On Timeout";

				case EErrorCode.WaitSimEventTimeout:
					return "Wait Sim Event Timeout";

				case EErrorCode.WupBBitWUPBREQB:
					return "WupB Bit WUPB REQB";

				// NFC_WI

				case EErrorCode.IBlockDataFieldBytesCountNotEqualsLcOrLe:
					// From here on several codes return whole sentences rather than short labels,
					// some around eighty characters long, so a caller laying labels out in a
					// narrow column gets much longer text.
					return "The number of data field bytes is not the one expected by Le or Lc";

				case EErrorCode.DataFieldBytesCountGreaterThanSpecifiedLen:
					return "The number of data field bytes is greater than LEN specified in block header";

				case EErrorCode.DataFieldBytesCountSmallerThanSpecifiedLen:
					return "The number of data field bytes is smaller than LEN specified in block header";

				case EErrorCode.InvalidStatusWord:
					return "Invalid Status Word";

				case EErrorCode.FrameNotComplete:
					return "Frame not complete";

				case EErrorCode.CommandUnexpected:
					return "Command Unexpected";

				case EErrorCode.UnknownFrame:
					return "Unknown Frame";

				case EErrorCode.InvalidProcedureByte:
					return "Invalid Procedure Byte";

				case EErrorCode.InvalidIccMax:
					return "Invalid Icc Max";

				case EErrorCode.ParityError:
					return "Parity Error";

				case EErrorCode.ProtocolError:
					return "Protocol Error";

				// The TLV codes keep their underscore-prefixed member names but get reordered
				// labels such as "Unknown TLV Tag".
				case EErrorCode.TLV_TagUnknow:
					return "Unknown TLV Tag";

				case EErrorCode.TLV_LengthInvalid:
					return "Invalid TLV Length";

				case EErrorCode.TLV_DatasAfterTerminator:
					return "Datas after TLV Terminator";

				// NFC_DEP

				case EErrorCode.ResponseInvalid:
					return "Invalid Response";

				// T57 RFStandard

				case EErrorCode.FrameInvalid:
					// FrameInvalid shares the label "Invalid Response" with ResponseInvalid above,
					// so the text alone cannot tell these two codes apart; compare the enum values
					// themselves when the difference matters.
					return "Invalid Response";

				case EErrorCode.InvalidRBlock:
					return "Invalid R-Block";

				case EErrorCode.InvalidPCB:
					return "Invalid PCB";

				case EErrorCode.InvalidDID:
					return "Invalid DID";

				// PPDU

				case EErrorCode.InvalidParameterLength:
					return "Invalid Parameter Length";

				// ISO_SmartPhone

				case EErrorCode.WrongWtxmValue:
					// The message states the accepted range, 1 to 59, in its text. A value of 0 or
					// 60 is reported with this same fixed string, since the method receives only
					// the code and not the offending value.
					return "Wrong WTXM value. WTXM should be coded in the range from 1 to 59";

				// Reached by any value with no case above. Returning string.Empty rather than null
				// lets callers concatenate or measure the result without a null check.
				default:
					return string.Empty;
			}
		}
	}
}
