namespace WinTerminal.MsgServiceReference {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="MsgServiceReference.MsgService")]
    public interface MsgService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/MsgService/Operation", ReplyAction="http://tempuri.org/MsgService/OperationResponse")]
        MsgResponce Operation(MsgRequest XmlStream);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/MsgService/Operation", ReplyAction="http://tempuri.org/MsgService/OperationResponse")]
        System.IAsyncResult BeginOperation(MsgRequest XmlStream, System.AsyncCallback callback, object asyncState);
        
        MsgResponce EndOperation(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/MsgService/GetLpuList", ReplyAction="http://tempuri.org/MsgService/GetLpuListResponse")]
        LpuInfo[] GetLpuList(int lpuCode, bool lpuOnly);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/MsgService/GetLpuList", ReplyAction="http://tempuri.org/MsgService/GetLpuListResponse")]
        System.IAsyncResult BeginGetLpuList(int lpuCode, bool lpuOnly, System.AsyncCallback callback, object asyncState);
        
        LpuInfo[] EndGetLpuList(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/MsgService/GetServerVersion", ReplyAction="http://tempuri.org/MsgService/GetServerVersionResponse")]
        string GetServerVersion();
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/MsgService/GetServerVersion", ReplyAction="http://tempuri.org/MsgService/GetServerVersionResponse")]
        System.IAsyncResult BeginGetServerVersion(System.AsyncCallback callback, object asyncState);
        
        string EndGetServerVersion(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/MsgService/Login", ReplyAction="http://tempuri.org/MsgService/LoginResponse")]
        PatientInfo[] Login(string policyNumber, int lpuCode, bool barcode, bool withSeria, bool lpuOnly, bool regOnly, System.DateTime reqDate, int loginType);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/MsgService/Login", ReplyAction="http://tempuri.org/MsgService/LoginResponse")]
        System.IAsyncResult BeginLogin(string policyNumber, int lpuCode, bool barcode, bool withSeria, bool lpuOnly, bool regOnly, System.DateTime reqDate, int loginType, System.AsyncCallback callback, object asyncState);
        
        PatientInfo[] EndLogin(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/MsgService/GetSpecialities", ReplyAction="http://tempuri.org/MsgService/GetSpecialitiesResponse")]
        SpecialityInfo GetSpecialities(string lpu_Code, string branch_Code, System.Guid patientID, System.DateTime date, int loginType, bool regOnly);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/MsgService/GetSpecialities", ReplyAction="http://tempuri.org/MsgService/GetSpecialitiesResponse")]
        System.IAsyncResult BeginGetSpecialities(string lpu_Code, string branch_Code, System.Guid patientID, System.DateTime date, int loginType, bool regOnly, System.AsyncCallback callback, object asyncState);
        
        SpecialityInfo EndGetSpecialities(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/MsgService/GetSpecialitiesBy", ReplyAction="http://tempuri.org/MsgService/GetSpecialitiesByResponse")]
        SpecialityInfo GetSpecialitiesBy(string lpu_Code, string branch_Code, System.Guid patientID, System.DateTime date, int loginType, bool isWordWrap, bool regOnly);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/MsgService/GetSpecialitiesBy", ReplyAction="http://tempuri.org/MsgService/GetSpecialitiesByResponse")]
        System.IAsyncResult BeginGetSpecialitiesBy(string lpu_Code, string branch_Code, System.Guid patientID, System.DateTime date, int loginType, bool isWordWrap, bool regOnly, System.AsyncCallback callback, object asyncState);
        
        SpecialityInfo EndGetSpecialitiesBy(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/MsgService/GetShedule", ReplyAction="http://tempuri.org/MsgService/GetSheduleResponse")]
        SheduleInfo GetShedule(string lpu_code, string branch_code, System.Guid specialityID, System.Guid patientID, System.DateTime DateBegin, int loginType, bool regOnly);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/MsgService/GetShedule", ReplyAction="http://tempuri.org/MsgService/GetSheduleResponse")]
        System.IAsyncResult BeginGetShedule(string lpu_code, string branch_code, System.Guid specialityID, System.Guid patientID, System.DateTime DateBegin, int loginType, bool regOnly, System.AsyncCallback callback, object asyncState);
        
        SheduleInfo EndGetShedule(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/MsgService/GetSheduleBy", ReplyAction="http://tempuri.org/MsgService/GetSheduleByResponse")]
        SheduleInfo GetSheduleBy(string lpu_code, string branch_code, System.Guid specialityID, System.Guid patientID, System.DateTime DateBegin, int loginType, bool regOnly);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/MsgService/GetSheduleBy", ReplyAction="http://tempuri.org/MsgService/GetSheduleByResponse")]
        System.IAsyncResult BeginGetSheduleBy(string lpu_code, string branch_code, System.Guid specialityID, System.Guid patientID, System.DateTime DateBegin, int loginType, bool regOnly, System.AsyncCallback callback, object asyncState);
        
        SheduleInfo EndGetSheduleBy(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/MsgService/CheckRecordAvailability", ReplyAction="http://tempuri.org/MsgService/CheckRecordAvailabilityResponse")]
        Availability CheckRecordAvailability(string lpu_code, string branch_code, System.Guid patientID, Day day, bool lpuOnly, bool regOnly);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/MsgService/CheckRecordAvailability", ReplyAction="http://tempuri.org/MsgService/CheckRecordAvailabilityResponse")]
        System.IAsyncResult BeginCheckRecordAvailability(string lpu_code, string branch_code, System.Guid patientID, Day day, bool lpuOnly, bool regOnly, System.AsyncCallback callback, object asyncState);
        
        Availability EndCheckRecordAvailability(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/MsgService/GetTickets", ReplyAction="http://tempuri.org/MsgService/GetTicketsResponse")]
        TicketsInfo GetTickets(System.Guid SheduleItemId, bool hasAvailableTickets);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/MsgService/GetTickets", ReplyAction="http://tempuri.org/MsgService/GetTicketsResponse")]
        System.IAsyncResult BeginGetTickets(System.Guid SheduleItemId, bool hasAvailableTickets, System.AsyncCallback callback, object asyncState);
        
        TicketsInfo EndGetTickets(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/MsgService/RecordPerson", ReplyAction="http://tempuri.org/MsgService/RecordPersonResponse")]
        RecordInfo RecordPerson(System.Guid patientID, System.Guid TicketId, string printMode, string templateName);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/MsgService/RecordPerson", ReplyAction="http://tempuri.org/MsgService/RecordPersonResponse")]
        System.IAsyncResult BeginRecordPerson(System.Guid patientID, System.Guid TicketId, string printMode, string templateName, System.AsyncCallback callback, object asyncState);
        
        RecordInfo EndRecordPerson(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/MsgService/CancelRecord", ReplyAction="http://tempuri.org/MsgService/CancelRecordResponse")]
        RecordInfo CancelRecord(System.Guid patientID, int TicketCode);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/MsgService/CancelRecord", ReplyAction="http://tempuri.org/MsgService/CancelRecordResponse")]
        System.IAsyncResult BeginCancelRecord(System.Guid patientID, int TicketCode, System.AsyncCallback callback, object asyncState);
        
        RecordInfo EndCancelRecord(System.IAsyncResult result);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class OperationCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public OperationCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public MsgResponce Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((MsgResponce)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class GetLpuListCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public GetLpuListCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public LpuInfo[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((LpuInfo[])(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class GetServerVersionCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public GetServerVersionCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class LoginCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public LoginCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public PatientInfo[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((PatientInfo[])(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class GetSpecialitiesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public GetSpecialitiesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public SpecialityInfo Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((SpecialityInfo)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class GetSpecialitiesByCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public GetSpecialitiesByCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public SpecialityInfo Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((SpecialityInfo)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class GetSheduleCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public GetSheduleCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public SheduleInfo Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((SheduleInfo)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class GetSheduleByCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public GetSheduleByCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public SheduleInfo Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((SheduleInfo)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class CheckRecordAvailabilityCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public CheckRecordAvailabilityCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public Availability Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((Availability)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class GetTicketsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public GetTicketsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public TicketsInfo Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((TicketsInfo)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class RecordPersonCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public RecordPersonCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public RecordInfo Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((RecordInfo)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class CancelRecordCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public CancelRecordCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public RecordInfo Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((RecordInfo)(this.results[0]));
            }
        }
    }
}
