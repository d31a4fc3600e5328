/*
 * Identifies one message exchange by message ID, procedure, test flag, sender and receiver. It can
 * be built from a parsed file, a stored transmission, stored message data or raw values. The
 * database-based constructors keep their source entity, which IsFromDb reports. Ordering, equality
 * and hashing all use the same five fields, so instances from different sources are equal when
 * those values match.
 */
using System;
using System.Linq;
using Eve.MeldeDaten;
using Eve.MeldeDaten.Abtractions;
using Quanedex.Entities;

namespace Eve.Uebertragung
{
    public class ExtraMessageId : IComparable<ExtraMessageId>, IComparable, IEquatable<ExtraMessageId>
    {
        public ExtraMessageId(MessageInfo file)
        {
            var istTest = file.IstTest;
            var verfahren = file.Verfahren;

            SourceFile = file;
            Method = verfahren;
            IsTest = istTest;

            // With exactly two header records, the second one is used and its sender and receiver
            // are taken as written. With three or more, SingleOrDefault throws.
            var vo = file.Vorlaufsaetze.Skip(1).SingleOrDefault();
            if (vo != null)
            {
                MessageId = TransferUtilities.GetDataContainerName(vo, verfahren, istTest);
                SenderId = vo.BetriebsnummerAbsender;
                ReceiverId = vo.BetriebsnummerEmpfaenger;
                return;
            }

            // With a single header record, sender and receiver are swapped, so SenderId holds that
            // header's receiver number. With no header records, Single throws.
            vo = file.Vorlaufsaetze.Single();

            MessageId = TransferUtilities.GetDataContainerName(vo, verfahren, istTest);
            SenderId = vo.BetriebsnummerEmpfaenger;
            ReceiverId = vo.BetriebsnummerAbsender;
        }

        public ExtraMessageId(EveDatenSendung transmission)
        {
            TransmissionSourceDb = transmission;
            MessageId = TransferUtilities.GetDataContainerName(
                transmission.MeldeDaten.VerfahrensKuerzel,
                transmission.MeldeDaten.DateiNummer,
                transmission.MeldeDaten.TestMerker);
            Method = transmission.MeldeDaten.VerfahrensKuerzel;
            IsTest = transmission.MeldeDaten.TestMerker;
            SenderId = transmission.MeldeDaten.AbsenderBN;
            ReceiverId = transmission.MeldeDaten.EmpfaengerBN;
        }

        public ExtraMessageId(EveMeldeDaten message)
        {
            MessageSourceDb = message;
            MessageId = TransferUtilities.GetDataContainerName(
                message.VerfahrensKuerzel,
                message.DateiNummer,
                message.TestMerker);
            Method = message.VerfahrensKuerzel;
            IsTest = message.TestMerker;
            SenderId = message.AbsenderBN;
            ReceiverId = message.EmpfaengerBN;
        }

        public ExtraMessageId(string messageId, bool isTest,
            EveMeldeDatenVerfahrensKuerzel method, string senderId, string receiverId)
        {
            MessageId = messageId;
            Method = method;
            IsTest = isTest;
            SenderId = senderId;
            ReceiverId = receiverId;
        }

        public string MessageId { get; private set; }
        public EveMeldeDatenVerfahrensKuerzel Method { get; private set; }
        public string ReceiverId { get; private set; }
        public string SenderId { get; private set; }
        public bool IsTest { get; private set; }

        public string FileNumber
        {
            get
            {
                // Returns everything after the first five characters of MessageId. A MessageId of
                // exactly five characters gives an empty string; a shorter one throws.
                return MessageId.Substring(5);
            }
        }

        public EveFileInfo SourceFile { get; private set; }
        public EveDatenSendung TransmissionSourceDb { get; private set; }
        public EveMeldeDaten MessageSourceDb { get; private set; }

        public bool IsFromDb
        {
            get { return TransmissionSourceDb != null || MessageSourceDb != null; }
        }
        
        /// <summary>
        /// Each field adds -1, 0 or 1 times its power of two. MessageId's weight of 16 exceeds all
        /// lower weights combined (8+4+2+1=15), so the first differing field decides the sign, in
        /// the order MessageId, ReceiverId, SenderId, IsTest, Method. For example, a smaller
        /// MessageId (-16) with every other field larger (+15) still sums to -1. Null strings count
        /// as empty.
        /// </summary>
        public int CompareTo(ExtraMessageId other)
        {
            return 0
                   + Math.Sign(string.Compare(MessageId ?? string.Empty, other.MessageId ?? string.Empty)) * 0b10000
                   + Math.Sign(string.Compare(ReceiverId ?? string.Empty, other.ReceiverId ?? string.Empty)) * 0b1000
                   + Math.Sign(string.Compare(SenderId ?? string.Empty, other.SenderId ?? string.Empty)) * 0b0100
                   + Math.Sign(Convert.ToInt32(IsTest) - Convert.ToInt32(other.IsTest)) * 0b0010
                   + Math.Sign((int)Method - (int)other.Method) * 0b0001;
        }

        public int CompareTo(object obj)
        {
            // The cast throws for an object of any other type.
            return CompareTo((ExtraMessageId)obj);
        }

        public bool Equals(ExtraMessageId other)
        {
            // Null is rejected before CompareTo, which reads the other instance's fields.
            return other != null && CompareTo(other) == 0;
        }

        public override bool Equals(object obj)
        {
            return obj is ExtraMessageId other && Equals(other);
        }

        /// <summary>
        /// XORs the same five fields that CompareTo uses, treating null strings as empty, so equal
        /// instances hash alike. The setters are private and used only in the constructors.
        /// </summary>
        public override int GetHashCode()
        {
            // ReSharper disable NonReadonlyMemberInGetHashCode
            return (MessageId ?? string.Empty).GetHashCode()
                   ^ (ReceiverId ?? string.Empty).GetHashCode()
                   ^ (SenderId ?? string.Empty).GetHashCode()
                   ^ IsTest.GetHashCode()
                   ^ Method.GetHashCode();
            // ReSharper restore NonReadonlyMemberInGetHashCode
        }
    }
}
