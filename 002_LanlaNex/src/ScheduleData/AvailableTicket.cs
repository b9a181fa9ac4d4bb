/*
 * Pairs a Ticket with a flag that marks it as a redemption; both are public, mutable fields.
 */
namespace LanlaNex.ScheduleData
{
    public class AvailableTicket
    {
        public Ticket ticket;
        public bool isRedemption;

        public AvailableTicket(Ticket ticket, bool isRedemption)
        {
            this.ticket = ticket;
            this.isRedemption = isRedemption;
        }
    }
}
