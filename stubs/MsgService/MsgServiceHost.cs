// Stand-in for the clinic's MsgService server: every answer is computed from MsgServiceData.xml
// and the request; bookings are kept in memory while it runs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.Xml.Linq;
using WinTerminal.MsgServiceReference;

namespace MsgServiceStub
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class MsgServiceHost : MsgService
    {
        private const int Weeks = 5;

        private class Clinic
        {
            public string Code, Name;
            public List<Branch> Branches;
        }

        private class Branch
        {
            public string Code, Name, Address;
            public List<SpecialityData> Specialities;
        }

        private class SpecialityData
        {
            public Guid Id;
            public string Name;
            public List<DoctorData> Doctors;
        }

        private class DoctorData
        {
            public string Name;
            public List<DayData> Days;
        }

        private class DayData
        {
            public Guid ID;
            public DateTime Date;
            public DoctorData Doctor;
            public List<TicketData> Tickets;
        }

        private class TicketData
        {
            public Guid ID;
            public int Number;
            public string Time;
            public DayData Day;
            public Guid PatientId;
            public int Code;
        }

        private class Patient
        {
            public Guid Id;
            public string Policy, FIO, Card;
            public bool Overdue;
            public string[] Reg, Ac;
        }

        private readonly List<Clinic> clinics;
        private readonly List<Patient> patients;
        private readonly Dictionary<Guid, DayData> days = new Dictionary<Guid, DayData>();
        private readonly Dictionary<Guid, TicketData> tickets = new Dictionary<Guid, TicketData>();
        private int nextCode = 100001;

        public MsgServiceHost(string dataFile)
        {
            XElement root = XDocument.Load(dataFile).Root;
            DateTime first = StartOfWeek(DateTime.Today);
            clinics = root.Elements("Lpu").Select(l => new Clinic
            {
                Code = (string)l.Attribute("Code"),
                Name = (string)l.Attribute("Name"),
                Branches = l.Elements("Branch").Select(b => new Branch
                {
                    Code = (string)b.Attribute("Code"),
                    Name = (string)b.Attribute("Name"),
                    Address = (string)b.Attribute("Address"),
                    Specialities = b.Elements("Speciality").Select(s => new SpecialityData
                    {
                        Id = Guid.NewGuid(),
                        Name = (string)s.Attribute("Name"),
                        Doctors = s.Elements("Doctor").Select(d => CreateDoctor(d, first)).ToList()
                    }).ToList()
                }).ToList()
            }).ToList();
            patients = root.Elements("Patient").Select(p => new Patient
            {
                Id = Guid.NewGuid(),
                Policy = (string)p.Attribute("Policy"),
                FIO = (string)p.Attribute("FIO"),
                Card = (string)p.Attribute("Card"),
                Overdue = (bool?)p.Attribute("Overdue") ?? false,
                Reg = Split((string)p.Attribute("RegLpu")),
                Ac = Split((string)p.Attribute("AcLpu"))
            }).ToList();
        }

        private static string[] Split(string value)
        {
            return (value ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private static DateTime StartOfWeek(DateTime date)
        {
            return date.Date.AddDays(-(((int)date.DayOfWeek + 6) % 7));
        }

        /// <summary>
        /// Врач с талонами на дни приема от сегодняшнего дня до конца пятой недели.
        /// </summary>
        private DoctorData CreateDoctor(XElement element, DateTime first)
        {
            var doctor = new DoctorData { Name = (string)element.Attribute("Name"), Days = new List<DayData>() };
            string[] weekDays = Split((string)element.Attribute("Days"));
            string[] times = Split((string)element.Attribute("Times"));
            for (DateTime date = DateTime.Today; date < first.AddDays(7 * Weeks); date = date.AddDays(1))
            {
                if (!weekDays.Contains((((int)date.DayOfWeek + 6) % 7 + 1).ToString(CultureInfo.InvariantCulture)))
                    continue;
                var day = new DayData { ID = Guid.NewGuid(), Date = date, Doctor = doctor, Tickets = new List<TicketData>() };
                for (int i = 0; i < times.Length; i++)
                {
                    var ticket = new TicketData { ID = Guid.NewGuid(), Number = i + 1, Time = times[i], Day = day };
                    day.Tickets.Add(ticket);
                    tickets.Add(ticket.ID, ticket);
                }
                doctor.Days.Add(day);
                days.Add(day.ID, day);
            }
            return doctor;
        }

        private Branch FindBranch(string lpuCode, string branchCode)
        {
            return clinics.Where(c => c.Code == lpuCode).SelectMany(c => c.Branches).FirstOrDefault(b => b.Code == branchCode);
        }

        private Patient FindPatient(Guid id)
        {
            return patients.FirstOrDefault(p => p.Id == id);
        }

        private static PatientLpuInfo ToLpuInfo(Clinic clinic)
        {
            return new PatientLpuInfo
            {
                Success = true,
                LpuCode = clinic.Code,
                LpuName = clinic.Name,
                Branches = clinic.Branches.Select(b => new BranchInfo
                {
                    LpuCode = clinic.Code,
                    LpuName = clinic.Name,
                    BranchCode = b.Code,
                    BranchName = b.Name,
                    BranchAddress = b.Address
                }).ToArray()
            };
        }

        private PatientLpuInfo[] ToLpuList(IEnumerable<string> codes, int lpuCode, bool lpuOnly)
        {
            return clinics.Where(c => codes.Contains(c.Code) && (!lpuOnly || c.Code == lpuCode.ToString(CultureInfo.InvariantCulture)))
                          .Select(ToLpuInfo).ToArray();
        }

        private static bool IsFree(TicketData ticket)
        {
            return ticket.PatientId == Guid.Empty && ticket.Day.Date.Add(TimeSpan.Parse(ticket.Time, CultureInfo.InvariantCulture)) > DateTime.Now;
        }

        private static RecordInfo ToRecordInfo(TicketData ticket, Patient patient)
        {
            return new RecordInfo
            {
                Success = true,
                Resource = ticket.Day.Doctor.Name,
                TicketNumber = ticket.Number.ToString(CultureInfo.InvariantCulture),
                TicketDate = ticket.Day.Date.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture),
                TicketTime = ticket.Time,
                TicketCode = ticket.Code,
                FIO = patient.FIO
            };
        }

        public LpuInfo[] GetLpuList(int lpuCode, bool lpuOnly)
        {
            // Массив именно LpuInfo[]: сериализатор не принимает массив производного типа.
            return ToLpuList(clinics.Select(c => c.Code), lpuCode, lpuOnly).Cast<LpuInfo>().ToArray();
        }

        public PatientInfo[] Login(string policyNumber, int lpuCode, bool barcode, bool withSeria, bool lpuOnly, bool regOnly, DateTime reqDate, int loginType)
        {
            string policy = (policyNumber ?? string.Empty).Trim();
            List<Patient> found = patients.Where(p => p.Policy == policy).ToList();
            if (found.Count == 0)
                return new[] { new PatientInfo { Success = false, ErrorCode = 99, ErrorText = "Полис не найден" } };

            return found.Select(p => new PatientInfo
            {
                Success = true,
                PatientID = p.Id,
                FIO = p.FIO,
                CardNumber = p.Card,
                LoginType = loginType,
                isPolicyOverdue = p.Overdue,
                RegLpuList = ToLpuList(p.Reg, lpuCode, lpuOnly),
                acLpuList = regOnly ? new PatientLpuInfo[0] : ToLpuList(p.Ac, lpuCode, lpuOnly)
            }).ToArray();
        }

        public SpecialityInfo GetSpecialities(string lpu_Code, string branch_Code, Guid patientID, DateTime date, int loginType, bool regOnly)
        {
            Branch branch = FindBranch(lpu_Code, branch_Code);
            if (branch == null)
                return new SpecialityInfo { Success = false, ErrorText = "Филиал не найден" };
            return new SpecialityInfo
            {
                Success = true,
                Specialitys = branch.Specialities.Select(s => new Speciality { Id = s.Id, Name = s.Name }).ToArray()
            };
        }

        public SpecialityInfo GetSpecialitiesBy(string lpu_Code, string branch_Code, Guid patientID, DateTime date, int loginType, bool isWordWrap, bool regOnly)
        {
            return GetSpecialities(lpu_Code, branch_Code, patientID, date, loginType, regOnly);
        }

        /// <summary>
        /// Неделя с понедельника запрошенной даты: каждый врач специальности и его дни со счетом
        /// свободных и всех талонов ("" - приема нет).
        /// </summary>
        public SheduleInfo GetSheduleBy(string lpu_code, string branch_code, Guid specialityID, Guid patientID, DateTime DateBegin, int loginType, bool regOnly)
        {
            Branch branch = FindBranch(lpu_code, branch_code);
            SpecialityData speciality = branch == null ? null : branch.Specialities.FirstOrDefault(s => s.Id == specialityID);
            if (speciality == null)
                return new SheduleInfo { Success = false, ErrorText = "Специальность не найдена" };

            DateTime monday = StartOfWeek(DateBegin);
            return new SheduleInfo
            {
                Success = true,
                DateBegin = monday,
                Doctors = speciality.Doctors.Select(d => new Doctor
                {
                    Name = d.Name,
                    Days = Enumerable.Range(0, 7).Select(i =>
                    {
                        DayData day = d.Days.FirstOrDefault(x => x.Date == monday.AddDays(i));
                        if (day == null)
                            return new Day { Date = monday.AddDays(i), TicketFullCount = string.Empty };
                        int free = day.Tickets.Count(IsFree);
                        return new Day
                        {
                            ID = day.ID,
                            Date = day.Date,
                            AvailableTicketsCount = free,
                            TicketFullCount = string.Format("{0} / {1}", free, day.Tickets.Count)
                        };
                    }).ToArray()
                }).ToArray()
            };
        }

        /// <summary>
        /// Записаться можно, если пациент известен, в дне есть свободный талон и у пациента еще
        /// нет записи к этому врачу в этот день.
        /// </summary>
        public Availability CheckRecordAvailability(string lpu_code, string branch_code, Guid patientID, Day day, bool lpuOnly, bool regOnly)
        {
            DayData data;
            if (day == null || !days.TryGetValue(day.ID, out data) || FindPatient(patientID) == null)
                return new Availability { Success = true, Available = false };
            return new Availability
            {
                Success = true,
                Available = data.Tickets.Any(IsFree) && !data.Tickets.Any(t => t.PatientId == patientID)
            };
        }

        public TicketsInfo GetTickets(Guid SheduleItemId, bool hasAvailableTickets)
        {
            DayData day;
            if (!days.TryGetValue(SheduleItemId, out day))
                return new TicketsInfo { Success = false, ErrorText = "Расписание на этот день не найдено" };
            return new TicketsInfo
            {
                Success = true,
                Tickets = day.Tickets.Select(t => IsFree(t)
                    ? new EmptyTicket { ID = t.ID, TicketTime = t.Time }
                    : new Ticket { ID = t.ID, TicketTime = t.Time }).ToArray()
            };
        }

        public RecordInfo RecordPerson(Guid patientID, Guid TicketId, string printMode, string templateName)
        {
            Patient patient = FindPatient(patientID);
            TicketData ticket;
            if (patient == null)
                return new RecordInfo { Success = false, ErrorText = "Пациент не найден" };
            if (!tickets.TryGetValue(TicketId, out ticket) || !IsFree(ticket))
                return new RecordInfo { Success = false, ErrorText = "Талон уже занят, выберите другой" };

            ticket.PatientId = patientID;
            ticket.Code = nextCode++;
            return ToRecordInfo(ticket, patient);
        }

        public RecordInfo CancelRecord(Guid patientID, int TicketCode)
        {
            TicketData ticket = tickets.Values.FirstOrDefault(t => t.PatientId == patientID && t.Code == TicketCode);
            if (ticket == null)
                return new RecordInfo { Success = false, ErrorText = string.Format("Запись с кодом {0} не найдена", TicketCode) };

            RecordInfo result = ToRecordInfo(ticket, FindPatient(patientID));
            ticket.PatientId = Guid.Empty;
            ticket.Code = 0;
            return result;
        }
    }
}
