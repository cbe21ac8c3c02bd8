// Stand-in for the clinic's MsgService server: the synchronous contract of the operations that the
// terminal calls, under the name and namespace of the terminal's proxy.
using System;
using System.ServiceModel;
using WinTerminal.MsgServiceReference;

namespace MsgServiceStub
{
    [ServiceContract(Name = "MsgService", Namespace = "http://tempuri.org/")]
    public interface MsgService
    {
        [OperationContract]
        LpuInfo[] GetLpuList(int lpuCode, bool lpuOnly);

        [OperationContract]
        PatientInfo[] Login(string policyNumber, int lpuCode, bool barcode, bool withSeria, bool lpuOnly, bool regOnly, DateTime reqDate, int loginType);

        [OperationContract]
        SpecialityInfo GetSpecialities(string lpu_Code, string branch_Code, Guid patientID, DateTime date, int loginType, bool regOnly);

        [OperationContract]
        SpecialityInfo GetSpecialitiesBy(string lpu_Code, string branch_Code, Guid patientID, DateTime date, int loginType, bool isWordWrap, bool regOnly);

        [OperationContract]
        SheduleInfo GetSheduleBy(string lpu_code, string branch_code, Guid specialityID, Guid patientID, DateTime DateBegin, int loginType, bool regOnly);

        [OperationContract]
        Availability CheckRecordAvailability(string lpu_code, string branch_code, Guid patientID, Day day, bool lpuOnly, bool regOnly);

        [OperationContract]
        TicketsInfo GetTickets(Guid SheduleItemId, bool hasAvailableTickets);

        [OperationContract]
        RecordInfo RecordPerson(Guid patientID, Guid TicketId, string printMode, string templateName);

        [OperationContract]
        RecordInfo CancelRecord(Guid patientID, int TicketCode);
    }
}
