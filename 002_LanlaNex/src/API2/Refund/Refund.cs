/*
 * Models a whole-receipt refund exchange. Whole.Request names a receipt and a refund-check flag
 * and renders them as JSON. Whole.Response parses the server's reply into the outcome, the total,
 * the settings, the refunded and non-refunded items, and the refund methods used. RefundedItems
 * groups concessions, tickets, taxes and fees read from matching arrays and offers counts and
 * totals over them. GetDisplayStrings then turns a parsed response into the lines shown before the
 * user confirms the refund.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LanlaNex.Extensions;
using LanlaNex.ScheduleData;

namespace LanlaNex.API2.Refund
{
    /// <summary>
    /// Holds no state; it and Whole only group the nested request and response types.
    /// </summary>
    public class Refund
    {
        public Refund()
        {
        }

        public class Whole
        {
            public Whole()
            {
            }

            public class Request
            {
                public string receiptNumber { get; set; }
                public bool isRefundCheck { get; set; }

                public Request(string receiptNumber, bool isRefundCheck = false)
                {
                    this.receiptNumber = receiptNumber;
                    this.isRefundCheck = isRefundCheck;
                }

                /// <summary>
                /// The key refundCheck differs from the property name isRefundCheck. The flush is
                /// needed before reading the stream, since the writers buffer their output.
                /// </summary>
                public string ToJson()
                {
                    using (MemoryStream ms = new MemoryStream())
                    using (StreamWriter sw = new StreamWriter(ms))
                    using (JsonTextWriter jw = new JsonTextWriter(sw))
                    {
                        jw.WriteStartObject();
                        jw.Write("receiptNumber", receiptNumber);
                        jw.Write("refundCheck", isRefundCheck);
                        jw.WriteEndObject();
                        jw.Flush();
                        return Encoding.UTF8.GetString(ms.ToArray());
                    }
                }
            }


            public class Response
            {
                public bool worked { get; }
                public int amountX100 { get; }
                
                
                public RefundSettings refundSettings { get; }
                public RefundedItems refundedItems { get; }
                public RefundedItems nonRefundedItems { get; }

                public List<RefundMethod> methods { get; }

                /// <summary>
                /// Both item groups are null when the reply lacks them, so these checks test for
                /// null before testing for emptiness.
                /// </summary>
                public bool hasRefundedItems { get { return refundedItems != null && refundedItems.isEmpty == false; } }
                public bool hasNonRefundedItems { get { return nonRefundedItems != null && nonRefundedItems.isEmpty == false; } }






                public int? errorCode { get; }
                public string errorMessage { get; }

                /// <summary>
                /// Builds the confirmation text in order: a Details header and a blank line, then
                /// three lines per method whose type is not blank, then an ineligibility note, then
                /// the total when the refund worked, ending with the Refund Transaction? prompt.
                /// For example, one credit method with last4 1234 yields Credit: 1234, its amount
                /// and a blank line. The three flags tell what the transaction contains and come
                /// from the caller.
                /// </summary>
                public List<string> GetDisplayStrings(bool containsTickets, bool containsConcession, bool containsGift)
                {
                    var strs = new List<string> { "Details:", "" };
                    // methods is always a list after the JSON constructor, so this loop needs no
                    // null check.
                    foreach (var method in methods)
                    {
                        // A method whose type is set but is neither gift nor credit still passes
                        // this test. It gets an empty label, giving a line with nothing before the
                        // colon.
                        if (!String.IsNullOrWhiteSpace(method.type))
                        {
                            strs.Add($"   {method.GetDisplayString()}: {method.last4}");
                            strs.Add($"   Amount: {method.refundAmountX100.getFormattedValueFromX100()}");
                            strs.Add("");
                        }
                    }

                    //TT-470 adding some messaing around ineligible items and settings
                    if(refundSettings?.hasDisabledSomeSettings == true)
                    {
                        // Reached only when settings exist and report some disabled setting. The
                        // note is added when transaction-fee refunds are off, or when a content
                        // flag is set and a related setting is off. With tickets, either the
                        // ticket setting or the ticket-fee setting being off is enough.
                        if( refundSettings?.AllowTransactionFeeRefunds == false || 
                            (containsTickets && ( refundSettings?.AllowTicketRefunds == false || refundSettings?.AllowTicketFeeRefunds == false) ||
                            (containsConcession && refundSettings?.AllowConcessionRefunds == false) || 
                            (containsGift && refundSettings?.AllowConcessionRefunds == false))
                        )
                        {
                            strs.Add("");
                            strs.Add("This transaction contains some items that are ineligible for refund.");
                            strs.Add("");
                        }
                    }

                    
                    // The total is shown only for a successful result; otherwise the lines go
                    // straight to the prompt.
                    if (worked)
                        strs.Add("Refund Total: " + amountX100.getFormattedValueFromX100());

                    strs.Add("Refund Transaction?");

                    return strs;
                }

                /// <summary>
                /// Nested objects are built only when their token is present, so refundSettings and
                /// both item groups may stay null. The refunded group is read from the key
                /// refundItems. methods always starts as an empty list and gets one RefundMethod
                /// per element of refundMethods.
                /// </summary>
                public Response(JObject jObject)
                {
                    worked = DateTimeUtil.ValueFromObject<bool>(jObject, "worked");

                    var jRefundSettings = jObject.SelectToken("refundSettings");
                    if (jRefundSettings != null)
                        refundSettings = new RefundSettings(jRefundSettings);

                    errorMessage = DateTimeUtil.ValueFromObject<string>(jObject, "errorMessage");
                    errorCode = DateTimeUtil.ValueFromObject<int?>(jObject, "errorCode");

                    amountX100 = DateTimeUtil.ValueFromObject<int>(jObject, "amountX100");


                    var refRaw = jObject.SelectToken("refundItems");
                    if (refRaw != null)
                        refundedItems = new RefundedItems(refRaw);

                    var nonRefRaw = jObject.SelectToken("nonRefundedItems");
                    if (nonRefRaw != null)
                        nonRefundedItems = new RefundedItems(nonRefRaw);

                    methods = new List<RefundMethod>();
                    var methodsRaw = jObject.SelectToken("refundMethods");
                    if (methodsRaw != null)
                    {
                        foreach (var item in methodsRaw)
                            methods.Add(new RefundMethod(item));

                    }
                }
            }

            /// <summary>
            /// Holds four item groups. Every count and total member dereferences the lists it uses,
            /// so each list must be non-null.
            /// </summary>
            public class RefundedItems
            {
                public List<RefundedConcession> concessions { get; }

                public List<RefundedTicket> tickets { get; }

                public List<RefundedConcession> taxes { get; }

                public List<RefundedConcession> fees { get; }

                public bool isEmpty { get { return concessions.Count == 0 && tickets.Count == 0 && fees.Count == 0 && taxes.Count == 0; } }

                public bool hasConc { get { return concessions.Count > 0; } }

                public bool hasTickets { get { return tickets.Count > 0; } }

                public bool hasFees { get { return fees.Count > 0; } }

                public bool hasTaxes { get { return taxes.Count > 0; } }

                /// <summary>
                /// Multiplies price by ticket count; for example, two tickets at 1250 give 2500.
                /// </summary>
                public int ticketTotal { get { return tickets.Select(a => a.priceX100 * a.amount).Sum(); } }

                /// <summary>
                /// Both factors are scaled by 100, so the summed product is divided by 100 once,
                /// truncating toward zero. For example, price 300 with amountX100 150 gives 45000,
                /// then 450.
                /// </summary>
                public int concTotal { get { return concessions.Select(a => a.priceX100 * a.amountX100).Sum() / 100; } }

                public int feeTotal { get { return fees.Select(a => a.priceX100 * a.amountX100).Sum() / 100; } }

                /// <summary>
                /// Taxes add priceX100 alone; their amountX100 is not used.
                /// </summary>
                public int taxTotal { get { return taxes.Select(a => a.priceX100).Sum(); } }

                /// <summary>
                /// Keeps the caller's lists as given. Passing null makes isEmpty and the totals
                /// throw.
                /// </summary>
                public RefundedItems(List<RefundedConcession> concessions, List<RefundedTicket> tickets, List<RefundedConcession> fees, List<RefundedConcession> taxes)
                {
                    this.concessions = concessions;
                    this.tickets = tickets;
                    this.fees = fees;
                    this.taxes = taxes;
                }

                /// <summary>
                /// Creates four empty lists, so isEmpty is true.
                /// </summary>
                public RefundedItems()
                {
                    concessions = new List<RefundedConcession>();
                    fees = new List<RefundedConcession>();
                    tickets = new List<RefundedTicket>();
                    taxes = new List<RefundedConcession>();
                }

                /// <summary>
                /// Each list starts empty and gets one entry per element of its array when that
                /// array token exists. A missing array leaves its list empty rather than null.
                /// </summary>
                public RefundedItems(JToken jToken)
                {

                    concessions = new List<RefundedConcession>();

                    var conRaw = jToken.SelectToken("concessions");
                    if (conRaw != null)
                        foreach (var item in conRaw)
                            concessions.Add(new RefundedConcession(item));


                    taxes = new List<RefundedConcession>();
                    var taxesRaw = jToken.SelectToken("taxes");
                    if (taxesRaw != null)
                        foreach (var item in taxesRaw)
                            taxes.Add(new RefundedConcession(item));


                    fees = new List<RefundedConcession>();
                    var feesRaw = jToken.SelectToken("fees");
                    if (feesRaw != null)
                        foreach (var item in feesRaw)
                            fees.Add(new RefundedConcession(item));

                    tickets = new List<RefundedTicket>();
                    var tickRaw = jToken.SelectToken("tickets");
                    if (tickRaw != null)
                        foreach (var item in tickRaw)
                            tickets.Add(new RefundedTicket(item));

                }

            }

            /// <summary>
            /// Used for concessions, taxes and fees alike, read from the keys id, amountX100,
            /// priceX100 and itemType.
            /// </summary>
            public class RefundedConcession
            {
                public long ID;
                public int amountX100;
                public int priceX100;
                public int itemType;

                public RefundedConcession(long iD, int amountX100, int priceX100, int itemType)
                {
                    ID = iD;
                    this.amountX100 = amountX100;
                    this.priceX100 = priceX100;
                    this.itemType = itemType;
                }
                public RefundedConcession(JToken jToken)
                {
                    this.ID = DateTimeUtil.ValueFromToken<long>(jToken, "id");
                    this.amountX100 = DateTimeUtil.ValueFromToken<int>(jToken, "amountX100");
                    this.priceX100 = DateTimeUtil.ValueFromToken<int>(jToken, "priceX100");
                    this.itemType = DateTimeUtil.ValueFromToken<int>(jToken, "itemType");
                }
            }

            public class RefundedTicket
            {
                public long perfId;
                public long ID;
                public int amount;
                public int priceX100;

                public RefundedTicket(long perfId, long iD, int amount, int pricex100)
                {
                    this.perfId = perfId;
                    ID = iD;
                    this.amount = amount;
                    this.priceX100 = pricex100;
                    
                }

                /// <summary>
                /// The price key here is pricex100, with a lower-case x, unlike the concession key
                /// priceX100.
                /// </summary>
                public RefundedTicket(JToken jToken)
                {
                    this.perfId = DateTimeUtil.ValueFromToken<long>(jToken, "perfId");
                    this.ID = DateTimeUtil.ValueFromToken<long>(jToken, "id");
                    this.amount = DateTimeUtil.ValueFromToken<int>(jToken, "amount");
                    this.priceX100 = DateTimeUtil.ValueFromToken<int>(jToken, "pricex100");
                    
                }
            }

            public class RefundMethod
            {
                public string type;
                public string last4;
                public int refundAmountX100;
                

                /// <summary>
                /// Maps gift and credit to labels; any other type, including the empty default,
                /// yields an empty string.
                /// </summary>
                public string GetDisplayString()
                {
                    if (type == "gift")
                        return "Gift";
                    if (type == "credit")
                        return "Credit";


                    return string.Empty;
                }




                public RefundMethod(string type, string last4, int refundAmountX100)
                {
                    this.type = type;
                    this.last4 = last4;
                    this.refundAmountX100 = refundAmountX100;
                }

                /// <summary>
                /// A missing type or last4 becomes an empty string, so GetDisplayStrings skips a
                /// method whose type came back null.
                /// </summary>
                public RefundMethod(JToken jToken)
                {
                    this.type = DateTimeUtil.ValueFromToken<string>(jToken, "type") ?? string.Empty;
                    this.last4 = DateTimeUtil.ValueFromToken<string>(jToken, "last4") ?? string.Empty ;
                    this.refundAmountX100 = DateTimeUtil.ValueFromToken<int>(jToken, "refundAmountX100");
                }
            }
        }
    }
}
