using System;
using System.Xml.Serialization;

namespace DecodeUtils
{
    /// <summary>
    /// Values are fixed explicitly, so new members must take unused numbers rather than shift the
    /// existing ones.
    /// </summary>
    public enum EMimeviaDeviceType
    {
        Unknown = 0,
        MP300ACL1 = 1,
        MP500TCL3 = 2,
        MP300CL3 = 3,
        MP300TCL2 = 4,
        MP300C3 = 5,
        MP65 = 6,
        MP300SC2 = 7,
        MP300TC3 = 8,
        MP007 = 9,
        MP500PT1 = 10,
    }

    /// <summary>
    /// XmlType renames this enum to "TypeDevice" in XML. Renaming the enum itself leaves the XML
    /// name unchanged, but changing this attribute does change it.
    /// </summary>
    [XmlType("TypeDevice")]
    public enum EType
    {
        Contact,
        ContactLess,
    }

    namespace Enums
    {
        /// <summary>
        /// Explicit sequential values. New protocols must be added with unused numbers so that the
        /// existing ones keep their values.
        /// </summary>
        public enum EProtocol
        {
            None = 0x00000000,
            ISO = 0x00000001,
            ISO_7816_4 = 0x00000002,
            SWP = 0x00000003,
            LLC = 0x00000004,
            SHDLC = 0x00000005,
            HCI = 0x00000006,
            USB = 0x00000007,
            I2C = 0x00000008,
            ISO_14443 = 0x00000009,
            EMVCo = 0x0000000A,
            ICAO_ePasseport = 0x0000000B,
            NFC = 0x0000000C,
            Vicinity = 0x0000000D,
            Felica = 0x0000000E,
            Mifare_Ultra_Light = 0x0000000F,
            Innovatron = 0x00000010,
            NFC_Tag1 = 0x00000011,
            NFC_Tag2 = 0x00000012,
            NFC_Tag3 = 0x00000013,
            NFC_Tag4 = 0x00000014,
            NFC_DEP = 0x00000015,
            NDEF = 0x00000016,
            DCLB = 0x00000017,
            NFC_FORUM_DIGITAL = 0x00000018,
            NFC_LLCP = 0x00000019,
            NFC_SNEP = 0x0000001A,
            SPI = 0x0000001B,
            NFC_WI = 0x0000001C,
            Qi = 0x0000001D,
            QiControl = 0x0000001E,
            SNEP = 0x0000001F
        }

        /// <summary>
        /// Codes are explicit and contiguous from 0x00 to 0x61. A new code should take the next
        /// free value rather than reuse or renumber an existing one.
        /// </summary>
        public enum EErrorCode
        {
            None = 0x00000000,
            ArgumentInvalid = 0x00000001,
            ArgumentNull = 0x00000002,
            AtqBFirstByte = 0x00000003,
            UnexpectedATQB = 0x00000004,
            UnexpectedATQA = 0x00000005,
            UnexpectedAttrib = 0x00000006,
            AttribFirstByte = 0x00000007,
            ComAlreadyOpen = 0x00000008,
            ComBadAddressFormat = 0x00000009,
            DataFieldNull = 0x0000000A,
            DirectoryDontExist = 0x0000000B,
            DivisionByZero = 0x0000000C,
            HistoricListHigherCapacity = 0x0000000D,
            InvalidOperation = 0x0000000E,
            LengthHistoricalBytes = 0x0000000F,
            LengthInvalid = 0x00000010,
            InvalidVccValue = 0x00000011,
            MemberNull = 0x00000012,
            NoFrameReceived = 0x00000013,
            NullCRC = 0x00000014,
            ReqBBitWUPBREQB = 0x00000015,
            ReqWupBFirstByte = 0x00000016,
            Rs232Parity = 0x00000017,
            Rs232StopBit = 0x00000018,
            TimeoutExpired = 0x00000019,
            UsbBadSN = 0x0000001A,
            UsbError = 0x0000001B,
            UsbMultiple = 0x0000001C,
            UsbNone = 0x0000001D,
            UsbUnableConnect = 0x0000001E,
            WupBBitWUPBREQB = 0x0000001F,
            UnexpectedMB = 0x00000020,
            UnexpectedConnectionType = 0x00000021,
            ConnectError = 0x00000022,
            Rs232Error = 0x00000023,
            UnexpectedUnit = 0x00000024,
            CouplerUnknown = 0x00000025,
            CouplerError = 0x00000026,
            UnexpectedConfigInterface = 0x00000027,
            SerialPortEnum = 0x00000028,
            ConversionError = 0x00000029,
            ProtocolActivationFailed = 0x0000002A,
            AtrExpectedError = 0x0000002B,
            OutOfRange = 0x0000002C,
            ApduMinimumSize = 0x0000002D,
            InvalidArraySize = 0x0000002E,
            InvalidApduStructure = 0x0000002F,
            UnexpectedFrame = 0x00000030,
            UnexpectedValue = 0x00000031,
            AnswerUnexpected = 0x00000032,
            CommandUnexpected = 0x00000033,
            UnexpectedEvent = 0x00000034,
            UnexpectedAtr = 0x00000035,
            FrameNull = 0x00000036,
            UnexpectedReturnCode = 0x00000037,
            ApduAnswerUnexpected = 0x00000038,
            ApduSWUnexpected = 0x00000039,
            SocketError = 0x0000003A,
            ConnectionNotSpyDownloader = 0x0000003B,
            UnexpectedReceivedNb = 0x0000003C,
            InvalidFilename = 0x0000003D,
            SoftTimeoutExpired = 0x0000003E,
            OpenSequenceError = 0x0000003F,
            OpenSimulationError = 0x00000040,
            ScriptNotFound = 0x00000041,
            UnexpectedSyncId = 0x00000042,
            UnexpectedExtendedCapability = 0x00000043,
            UnexpectedCardStatus = 0x00000044,
            InvalidProtocol = 0x00000045,
            InvalidCRC = 0x00000046,
            InvalidLRC = 0x00000047,
            InvalidPPS = 0x00000048,
            InvalidFrameT1 = 0x00000049,
            InvalidEDC = 0x0000004A,
            InvalidVIH = 0x0000004B,
            WaitPowerOnTimeout = 0x0000004C,
            WaitSimEventTimeout = 0x0000004D,
            IBlockDataFieldBytesCountNotEqualsLcOrLe = 0x0000004E,
            DataFieldBytesCountGreaterThanSpecifiedLen = 0x0000004F,
            DataFieldBytesCountSmallerThanSpecifiedLen = 0x00000050,
            InvalidStatusWord = 0x00000051,
            FrameNotComplete = 0x00000052,
            UnknownFrame = 0x00000053,
            InvalidProcedureByte = 0x00000054,
            InvalidIccMax = 0x00000055,
            ParityError = 0x00000056,
            ProtocolError = 0x00000057,

            // TLV errors
            TLV_TagUnknow = 0x58,
            TLV_LengthInvalid = 0x59,
            TLV_DatasAfterTerminator = 0x5A,

            ResponseInvalid = 0x5B,
            FrameInvalid = 0x5C,
            InvalidRBlock = 0x5D,
            InvalidPCB = 0x5E,
            InvalidDID = 0x5F,
            InvalidParameterLength = 0x60,
            WrongWtxmValue = 0x61,
        }

        /// <summary>
        /// None is -1, outside the 0–15 range used by the other members, so it never collides with
        /// a real value.
        /// </summary>
        public enum EDataRateType
        {
            /// <summary>
            /// Reserved for future use.
            /// </summary>
            RFU1 = 0,

            A = 1,

            B = 2,

            F = 3,

            /// <summary>
            /// Type V  µProcessor.
            /// </summary>
            V1 = 4,

            V2 = 5,

            AB = 6,

            /// <summary>
            /// Type F - NFC.
            /// </summary>
            NFC_IP1_INIT_ACTIF = 7,

            NFC_IP1_INIT_PASSIF = 8,

            NFC_IP1_TARGET_ACTIF = 9,

            NFC_IP1_TARGET_PASSIF = 10,

            /// <summary>
            /// Réservée pour d’éventuelles normes SecureMicroprocessor
            /// </summary>
            RFU2 = 11,
            /// <summary>
            /// Réservée pour d’éventuelles normes SecureMicroprocessor
            /// </summary>
            RFU3 = 12,
            /// <summary>
            /// Réservée pour d’éventuelles normes SecureMicroprocessor
            /// </summary>
            RFU4 = 13,
            /// <summary>
            /// Réservée pour d’éventuelles normes SecureMicroprocessor
            /// </summary>
            RFU5 = 14,
            /// <summary>
            /// Réservée pour d’éventuelles normes SecureMicroprocessor
            /// </summary>
            RFU6 = 15,

            None = -1
        }

        /// <summary>
        /// Explicit values fix each frame field's number. New fields should use unused values.
        /// </summary>
        public enum EFrameDetails
        {
            None = 0x00000000,
            Hexa = 0x00000001,
            TS = 0x00000002,
            T0 = 0x00000003,
            TA = 0x00000004,
            TB = 0x00000005,
            TC = 0x00000006,
            TD = 0x00000007,
            Historical_Bytes = 0x00000008,
            TCK = 0x00000009,
            PPSS = 0x0000000A,
            PPS0 = 0x0000000B,
            PPS1 = 0x0000000C,
            PPS2 = 0x0000000D,
            PPS3 = 0x0000000E,
            PCK = 0x0000000F,
            CLA = 0x00000010,
            INS = 0x00000011,
            P1 = 0x00000012,
            P2 = 0x00000013,
            P3 = 0x00000014,
            ACK = 0x00000015,
            SW = 0x00000016,
            ICC = 0x00000017,
            LC = 0x00000018,
            LE = 0x00000019,
            Payload = 0x0000001A,
            SOF = 0x0000001B,
            EOF = 0x0000001C,
            RFU = 0x0000001D
        }

        /// <summary>
        /// RELEVANT is 0, which makes it the default value of an uninitialised field of this type.
        /// </summary>
        public enum ERelevantError
        {
            RELEVANT = 0x00000000,
            NOT_RELEVANT = 0x00000001,
            STATUS_UNKNOWN = 0x00000002
        }
    }

    namespace DecStateMng
    {
        /// <summary>
        /// Modes d'écriture d'enregistrement sur le fichier cache.
        /// </summary>
        public enum ECacheSaveMode
        {
            /// <summary>
            /// Mode d'écriture des enregistrements bruts sur le fichier cache : imédiate.
            /// </summary>
            SendToOutputs,
            /// <summary>
            /// Mode d'écriture des enregistrements décodes sur le fichier cache : à l'appel de BlockDecoded.
            /// </summary>
            OnDecodedEvent
        }

        ///<summary>
        ///Enumération des types de system
        ///</summary>
        [FlagsAttribute]
        public enum EDecoderModes
        {
            /// <summary>
            /// Mode où rien n'est fait
            /// </summary>
            ModeNone = 0x00,
            /// <summary>
            /// Donnée à décoder en entrée.
            /// </summary>
            ModeFromInput = 0x01,
            /// <summary>
            /// Donnée à décoder dans le cache.
            /// </summary>
            ModeFromCache = 0x02,
            /// <summary>
            /// Donnée décodée en sortie
            /// </summary>
            ModeToOutput = 0x04,
            /// <summary>
            /// Donnée décodée en cache.
            /// </summary>
            ModeToCache = 0x08,
            /// <summary>
            /// Donnée decodée en Viewer.
            /// </summary>
            ModeToViewer = 0x10,
        }
    }

    namespace Enums
    {
        /// <summary>
        /// Type des caches gérés par le logiciel.
        /// </summary>
        public enum ECacheType
        {
            /// <summary>
            /// Cache des tiroirs.
            /// </summary>
            CacheDrawer,
            /// <summary>
            /// Cache des décodeurs.
            /// </summary>
            CacheDecoder,
        };

        /// <summary>
        /// Etat du décodeur servant à la reconnaissance automatique.
        /// <para>Le diagramme d'état (-->) et les transitions (-->) d'un décodeur :</para>
        /// <para>        NOT_STARTED --> STARTED</para>
        /// <para>        STARTED --> FINISHED, ABORTED</para>
        /// <para>        NOT_STARTED <--> FINISHED</para>
        /// </summary>
        public enum EDecoderState
        {
            /// <summary>
            /// Etat en attente : Non commencé.
            /// </summary>
            NOT_STARTED,
            /// <summary>
            /// Etat temporaire : Démarré
            /// </summary>
            STARTED,
            /// <summary>
            /// Etat définitif : Terminé
            /// </summary>
            FINISHED,
            /// <summary>
            /// Etat temporaire : Abandonné
            /// </summary>
            ABORTED,
        };

        /// <summary>
        /// Type décodeur servant à la reconnaissance automatique.
        /// </summary>
        public enum EDecoderType
        {
            /// <summary>
            /// No explicit values here, so the members are numbered 0 to 3 by position. Inserting
            /// or reordering members changes their numbers.
            /// </summary>
            CONTACT,
            CONTACTLESS,
            MEASURE,
            UNKNOWN
        };
    }
}
