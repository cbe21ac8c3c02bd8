/*
 * Supplies the text that bindings display for specialities and tickets, so lists show a name or a
 * time rather than the type name.
 */
namespace WinTerminal.MsgServiceReference
{
    // Текст элементов, которые XAML показывает целиком ({Binding}).

    public partial class Speciality
    {
        public override string ToString()
        {
            return Name;
        }
    }

    public partial class Ticket
    {
        public override string ToString()
        {
            // A booked ticket shows its time followed by " - занят". A null time still yields the
            // suffix alone, because string concatenation treats null as empty.
            return TicketTime + " - занят";
        }
    }

    public partial class EmptyTicket
    {
        public override string ToString()
        {
            // A free ticket shows only its time, which sets it apart from booked entries in the
            // same list.
            return TicketTime;
        }
    }
}
