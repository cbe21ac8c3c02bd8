namespace WinTerminal.MsgServiceReference {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class MsgServiceClient : System.ServiceModel.ClientBase<MsgService>, MsgService {
        
        private System.ServiceModel.ClientBase<MsgService>.BeginOperationDelegate onBeginOperationDelegate;
        
        private System.ServiceModel.ClientBase<MsgService>.EndOperationDelegate onEndOperationDelegate;
        
        private System.Threading.SendOrPostCallback onOperationCompletedDelegate;
        
        private System.ServiceModel.ClientBase<MsgService>.BeginOperationDelegate onBeginGetLpuListDelegate;
        
        private System.ServiceModel.ClientBase<MsgService>.EndOperationDelegate onEndGetLpuListDelegate;
        
        private System.Threading.SendOrPostCallback onGetLpuListCompletedDelegate;
        
        private System.ServiceModel.ClientBase<MsgService>.BeginOperationDelegate onBeginGetServerVersionDelegate;
        
        private System.ServiceModel.ClientBase<MsgService>.EndOperationDelegate onEndGetServerVersionDelegate;
        
        private System.Threading.SendOrPostCallback onGetServerVersionCompletedDelegate;
        
        private System.ServiceModel.ClientBase<MsgService>.BeginOperationDelegate onBeginLoginDelegate;
        
        private System.ServiceModel.ClientBase<MsgService>.EndOperationDelegate onEndLoginDelegate;
        
        private System.Threading.SendOrPostCallback onLoginCompletedDelegate;
        
        private System.ServiceModel.ClientBase<MsgService>.BeginOperationDelegate onBeginGetSpecialitiesDelegate;
        
        private System.ServiceModel.ClientBase<MsgService>.EndOperationDelegate onEndGetSpecialitiesDelegate;
        
        private System.Threading.SendOrPostCallback onGetSpecialitiesCompletedDelegate;
        
        private System.ServiceModel.ClientBase<MsgService>.BeginOperationDelegate onBeginGetSpecialitiesByDelegate;
        
        private System.ServiceModel.ClientBase<MsgService>.EndOperationDelegate onEndGetSpecialitiesByDelegate;
        
        private System.Threading.SendOrPostCallback onGetSpecialitiesByCompletedDelegate;
        
        private System.ServiceModel.ClientBase<MsgService>.BeginOperationDelegate onBeginGetSheduleDelegate;
        
        private System.ServiceModel.ClientBase<MsgService>.EndOperationDelegate onEndGetSheduleDelegate;
        
        private System.Threading.SendOrPostCallback onGetSheduleCompletedDelegate;
        
        private System.ServiceModel.ClientBase<MsgService>.BeginOperationDelegate onBeginGetSheduleByDelegate;
        
        private System.ServiceModel.ClientBase<MsgService>.EndOperationDelegate onEndGetSheduleByDelegate;
        
        private System.Threading.SendOrPostCallback onGetSheduleByCompletedDelegate;
        
        private System.ServiceModel.ClientBase<MsgService>.BeginOperationDelegate onBeginCheckRecordAvailabilityDelegate;
        
        private System.ServiceModel.ClientBase<MsgService>.EndOperationDelegate onEndCheckRecordAvailabilityDelegate;
        
        private System.Threading.SendOrPostCallback onCheckRecordAvailabilityCompletedDelegate;
        
        private System.ServiceModel.ClientBase<MsgService>.BeginOperationDelegate onBeginGetTicketsDelegate;
        
        private System.ServiceModel.ClientBase<MsgService>.EndOperationDelegate onEndGetTicketsDelegate;
        
        private System.Threading.SendOrPostCallback onGetTicketsCompletedDelegate;
        
        private System.ServiceModel.ClientBase<MsgService>.BeginOperationDelegate onBeginRecordPersonDelegate;
        
        private System.ServiceModel.ClientBase<MsgService>.EndOperationDelegate onEndRecordPersonDelegate;
        
        private System.Threading.SendOrPostCallback onRecordPersonCompletedDelegate;
        
        private System.ServiceModel.ClientBase<MsgService>.BeginOperationDelegate onBeginCancelRecordDelegate;
        
        private System.ServiceModel.ClientBase<MsgService>.EndOperationDelegate onEndCancelRecordDelegate;
        
        private System.Threading.SendOrPostCallback onCancelRecordCompletedDelegate;
        
        public MsgServiceClient() {
        }
        
        public MsgServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public MsgServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public MsgServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public MsgServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public event System.EventHandler<OperationCompletedEventArgs> OperationCompleted;
        
        public event System.EventHandler<GetLpuListCompletedEventArgs> GetLpuListCompleted;
        
        public event System.EventHandler<GetServerVersionCompletedEventArgs> GetServerVersionCompleted;
        
        public event System.EventHandler<LoginCompletedEventArgs> LoginCompleted;
        
        public event System.EventHandler<GetSpecialitiesCompletedEventArgs> GetSpecialitiesCompleted;
        
        public event System.EventHandler<GetSpecialitiesByCompletedEventArgs> GetSpecialitiesByCompleted;
        
        public event System.EventHandler<GetSheduleCompletedEventArgs> GetSheduleCompleted;
        
        public event System.EventHandler<GetSheduleByCompletedEventArgs> GetSheduleByCompleted;
        
        public event System.EventHandler<CheckRecordAvailabilityCompletedEventArgs> CheckRecordAvailabilityCompleted;
        
        public event System.EventHandler<GetTicketsCompletedEventArgs> GetTicketsCompleted;
        
        public event System.EventHandler<RecordPersonCompletedEventArgs> RecordPersonCompleted;
        
        public event System.EventHandler<CancelRecordCompletedEventArgs> CancelRecordCompleted;
        
        public MsgResponce Operation(MsgRequest XmlStream) {
            return base.Channel.Operation(XmlStream);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginOperation(MsgRequest XmlStream, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginOperation(XmlStream, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public MsgResponce EndOperation(System.IAsyncResult result) {
            return base.Channel.EndOperation(result);
        }
        
        private System.IAsyncResult OnBeginOperation(object[] inValues, System.AsyncCallback callback, object asyncState) {
            MsgRequest XmlStream = ((MsgRequest)(inValues[0]));
            return this.BeginOperation(XmlStream, callback, asyncState);
        }
        
        private object[] OnEndOperation(System.IAsyncResult result) {
            MsgResponce retVal = this.EndOperation(result);
            return new object[1] {retVal};
        }
        
        private void OnOperationCompleted(object state) {
            if ((this.OperationCompleted != null)) {
                System.ServiceModel.ClientBase<MsgService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<MsgService>.InvokeAsyncCompletedEventArgs)(state));
                this.OperationCompleted(this, new OperationCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void OperationAsync(MsgRequest XmlStream) {
            this.OperationAsync(XmlStream, null);
        }
        
        public void OperationAsync(MsgRequest XmlStream, object userState) {
            if ((this.onBeginOperationDelegate == null)) {
                this.onBeginOperationDelegate = new System.ServiceModel.ClientBase<MsgService>.BeginOperationDelegate(this.OnBeginOperation);
            }
            if ((this.onEndOperationDelegate == null)) {
                this.onEndOperationDelegate = new System.ServiceModel.ClientBase<MsgService>.EndOperationDelegate(this.OnEndOperation);
            }
            if ((this.onOperationCompletedDelegate == null)) {
                this.onOperationCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnOperationCompleted);
            }
            base.InvokeAsync(this.onBeginOperationDelegate, new object[] {
                        XmlStream}, this.onEndOperationDelegate, this.onOperationCompletedDelegate, userState);
        }
        
        public LpuInfo[] GetLpuList(int lpuCode, bool lpuOnly) {
            return base.Channel.GetLpuList(lpuCode, lpuOnly);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetLpuList(int lpuCode, bool lpuOnly, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetLpuList(lpuCode, lpuOnly, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public LpuInfo[] EndGetLpuList(System.IAsyncResult result) {
            return base.Channel.EndGetLpuList(result);
        }
        
        private System.IAsyncResult OnBeginGetLpuList(object[] inValues, System.AsyncCallback callback, object asyncState) {
            int lpuCode = ((int)(inValues[0]));
            bool lpuOnly = ((bool)(inValues[1]));
            return this.BeginGetLpuList(lpuCode, lpuOnly, callback, asyncState);
        }
        
        private object[] OnEndGetLpuList(System.IAsyncResult result) {
            LpuInfo[] retVal = this.EndGetLpuList(result);
            return new object[1] {retVal};
        }
        
        private void OnGetLpuListCompleted(object state) {
            if ((this.GetLpuListCompleted != null)) {
                System.ServiceModel.ClientBase<MsgService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<MsgService>.InvokeAsyncCompletedEventArgs)(state));
                this.GetLpuListCompleted(this, new GetLpuListCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetLpuListAsync(int lpuCode, bool lpuOnly) {
            this.GetLpuListAsync(lpuCode, lpuOnly, null);
        }
        
        public void GetLpuListAsync(int lpuCode, bool lpuOnly, object userState) {
            if ((this.onBeginGetLpuListDelegate == null)) {
                this.onBeginGetLpuListDelegate = new System.ServiceModel.ClientBase<MsgService>.BeginOperationDelegate(this.OnBeginGetLpuList);
            }
            if ((this.onEndGetLpuListDelegate == null)) {
                this.onEndGetLpuListDelegate = new System.ServiceModel.ClientBase<MsgService>.EndOperationDelegate(this.OnEndGetLpuList);
            }
            if ((this.onGetLpuListCompletedDelegate == null)) {
                this.onGetLpuListCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetLpuListCompleted);
            }
            base.InvokeAsync(this.onBeginGetLpuListDelegate, new object[] {
                        lpuCode,
                        lpuOnly}, this.onEndGetLpuListDelegate, this.onGetLpuListCompletedDelegate, userState);
        }
        
        public string GetServerVersion() {
            return base.Channel.GetServerVersion();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetServerVersion(System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetServerVersion(callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string EndGetServerVersion(System.IAsyncResult result) {
            return base.Channel.EndGetServerVersion(result);
        }
        
        private System.IAsyncResult OnBeginGetServerVersion(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return this.BeginGetServerVersion(callback, asyncState);
        }
        
        private object[] OnEndGetServerVersion(System.IAsyncResult result) {
            string retVal = this.EndGetServerVersion(result);
            return new object[1] {retVal};
        }
        
        private void OnGetServerVersionCompleted(object state) {
            if ((this.GetServerVersionCompleted != null)) {
                System.ServiceModel.ClientBase<MsgService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<MsgService>.InvokeAsyncCompletedEventArgs)(state));
                this.GetServerVersionCompleted(this, new GetServerVersionCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetServerVersionAsync() {
            this.GetServerVersionAsync(null);
        }
        
        public void GetServerVersionAsync(object userState) {
            if ((this.onBeginGetServerVersionDelegate == null)) {
                this.onBeginGetServerVersionDelegate = new System.ServiceModel.ClientBase<MsgService>.BeginOperationDelegate(this.OnBeginGetServerVersion);
            }
            if ((this.onEndGetServerVersionDelegate == null)) {
                this.onEndGetServerVersionDelegate = new System.ServiceModel.ClientBase<MsgService>.EndOperationDelegate(this.OnEndGetServerVersion);
            }
            if ((this.onGetServerVersionCompletedDelegate == null)) {
                this.onGetServerVersionCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetServerVersionCompleted);
            }
            base.InvokeAsync(this.onBeginGetServerVersionDelegate, null, this.onEndGetServerVersionDelegate, this.onGetServerVersionCompletedDelegate, userState);
        }
        
        public PatientInfo[] Login(string policyNumber, int lpuCode, bool barcode, bool withSeria, bool lpuOnly, bool regOnly, System.DateTime reqDate, int loginType) {
            return base.Channel.Login(policyNumber, lpuCode, barcode, withSeria, lpuOnly, regOnly, reqDate, loginType);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginLogin(string policyNumber, int lpuCode, bool barcode, bool withSeria, bool lpuOnly, bool regOnly, System.DateTime reqDate, int loginType, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLogin(policyNumber, lpuCode, barcode, withSeria, lpuOnly, regOnly, reqDate, loginType, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public PatientInfo[] EndLogin(System.IAsyncResult result) {
            return base.Channel.EndLogin(result);
        }
        
        private System.IAsyncResult OnBeginLogin(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string policyNumber = ((string)(inValues[0]));
            int lpuCode = ((int)(inValues[1]));
            bool barcode = ((bool)(inValues[2]));
            bool withSeria = ((bool)(inValues[3]));
            bool lpuOnly = ((bool)(inValues[4]));
            bool regOnly = ((bool)(inValues[5]));
            System.DateTime reqDate = ((System.DateTime)(inValues[6]));
            int loginType = ((int)(inValues[7]));
            return this.BeginLogin(policyNumber, lpuCode, barcode, withSeria, lpuOnly, regOnly, reqDate, loginType, callback, asyncState);
        }
        
        private object[] OnEndLogin(System.IAsyncResult result) {
            PatientInfo[] retVal = this.EndLogin(result);
            return new object[1] {retVal};
        }
        
        private void OnLoginCompleted(object state) {
            if ((this.LoginCompleted != null)) {
                System.ServiceModel.ClientBase<MsgService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<MsgService>.InvokeAsyncCompletedEventArgs)(state));
                this.LoginCompleted(this, new LoginCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void LoginAsync(string policyNumber, int lpuCode, bool barcode, bool withSeria, bool lpuOnly, bool regOnly, System.DateTime reqDate, int loginType) {
            this.LoginAsync(policyNumber, lpuCode, barcode, withSeria, lpuOnly, regOnly, reqDate, loginType, null);
        }
        
        public void LoginAsync(string policyNumber, int lpuCode, bool barcode, bool withSeria, bool lpuOnly, bool regOnly, System.DateTime reqDate, int loginType, object userState) {
            if ((this.onBeginLoginDelegate == null)) {
                this.onBeginLoginDelegate = new System.ServiceModel.ClientBase<MsgService>.BeginOperationDelegate(this.OnBeginLogin);
            }
            if ((this.onEndLoginDelegate == null)) {
                this.onEndLoginDelegate = new System.ServiceModel.ClientBase<MsgService>.EndOperationDelegate(this.OnEndLogin);
            }
            if ((this.onLoginCompletedDelegate == null)) {
                this.onLoginCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnLoginCompleted);
            }
            base.InvokeAsync(this.onBeginLoginDelegate, new object[] {
                        policyNumber,
                        lpuCode,
                        barcode,
                        withSeria,
                        lpuOnly,
                        regOnly,
                        reqDate,
                        loginType}, this.onEndLoginDelegate, this.onLoginCompletedDelegate, userState);
        }
        
        public SpecialityInfo GetSpecialities(string lpu_Code, string branch_Code, System.Guid patientID, System.DateTime date, int loginType, bool regOnly) {
            return base.Channel.GetSpecialities(lpu_Code, branch_Code, patientID, date, loginType, regOnly);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetSpecialities(string lpu_Code, string branch_Code, System.Guid patientID, System.DateTime date, int loginType, bool regOnly, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetSpecialities(lpu_Code, branch_Code, patientID, date, loginType, regOnly, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public SpecialityInfo EndGetSpecialities(System.IAsyncResult result) {
            return base.Channel.EndGetSpecialities(result);
        }
        
        private System.IAsyncResult OnBeginGetSpecialities(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string lpu_Code = ((string)(inValues[0]));
            string branch_Code = ((string)(inValues[1]));
            System.Guid patientID = ((System.Guid)(inValues[2]));
            System.DateTime date = ((System.DateTime)(inValues[3]));
            int loginType = ((int)(inValues[4]));
            bool regOnly = ((bool)(inValues[5]));
            return this.BeginGetSpecialities(lpu_Code, branch_Code, patientID, date, loginType, regOnly, callback, asyncState);
        }
        
        private object[] OnEndGetSpecialities(System.IAsyncResult result) {
            SpecialityInfo retVal = this.EndGetSpecialities(result);
            return new object[1] {retVal};
        }
        
        private void OnGetSpecialitiesCompleted(object state) {
            if ((this.GetSpecialitiesCompleted != null)) {
                System.ServiceModel.ClientBase<MsgService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<MsgService>.InvokeAsyncCompletedEventArgs)(state));
                this.GetSpecialitiesCompleted(this, new GetSpecialitiesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetSpecialitiesAsync(string lpu_Code, string branch_Code, System.Guid patientID, System.DateTime date, int loginType, bool regOnly) {
            this.GetSpecialitiesAsync(lpu_Code, branch_Code, patientID, date, loginType, regOnly, null);
        }
        
        public void GetSpecialitiesAsync(string lpu_Code, string branch_Code, System.Guid patientID, System.DateTime date, int loginType, bool regOnly, object userState) {
            if ((this.onBeginGetSpecialitiesDelegate == null)) {
                this.onBeginGetSpecialitiesDelegate = new System.ServiceModel.ClientBase<MsgService>.BeginOperationDelegate(this.OnBeginGetSpecialities);
            }
            if ((this.onEndGetSpecialitiesDelegate == null)) {
                this.onEndGetSpecialitiesDelegate = new System.ServiceModel.ClientBase<MsgService>.EndOperationDelegate(this.OnEndGetSpecialities);
            }
            if ((this.onGetSpecialitiesCompletedDelegate == null)) {
                this.onGetSpecialitiesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetSpecialitiesCompleted);
            }
            base.InvokeAsync(this.onBeginGetSpecialitiesDelegate, new object[] {
                        lpu_Code,
                        branch_Code,
                        patientID,
                        date,
                        loginType,
                        regOnly}, this.onEndGetSpecialitiesDelegate, this.onGetSpecialitiesCompletedDelegate, userState);
        }
        
        public SpecialityInfo GetSpecialitiesBy(string lpu_Code, string branch_Code, System.Guid patientID, System.DateTime date, int loginType, bool isWordWrap, bool regOnly) {
            return base.Channel.GetSpecialitiesBy(lpu_Code, branch_Code, patientID, date, loginType, isWordWrap, regOnly);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetSpecialitiesBy(string lpu_Code, string branch_Code, System.Guid patientID, System.DateTime date, int loginType, bool isWordWrap, bool regOnly, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetSpecialitiesBy(lpu_Code, branch_Code, patientID, date, loginType, isWordWrap, regOnly, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public SpecialityInfo EndGetSpecialitiesBy(System.IAsyncResult result) {
            return base.Channel.EndGetSpecialitiesBy(result);
        }
        
        private System.IAsyncResult OnBeginGetSpecialitiesBy(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string lpu_Code = ((string)(inValues[0]));
            string branch_Code = ((string)(inValues[1]));
            System.Guid patientID = ((System.Guid)(inValues[2]));
            System.DateTime date = ((System.DateTime)(inValues[3]));
            int loginType = ((int)(inValues[4]));
            bool isWordWrap = ((bool)(inValues[5]));
            bool regOnly = ((bool)(inValues[6]));
            return this.BeginGetSpecialitiesBy(lpu_Code, branch_Code, patientID, date, loginType, isWordWrap, regOnly, callback, asyncState);
        }
        
        private object[] OnEndGetSpecialitiesBy(System.IAsyncResult result) {
            SpecialityInfo retVal = this.EndGetSpecialitiesBy(result);
            return new object[1] {retVal};
        }
        
        private void OnGetSpecialitiesByCompleted(object state) {
            if ((this.GetSpecialitiesByCompleted != null)) {
                System.ServiceModel.ClientBase<MsgService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<MsgService>.InvokeAsyncCompletedEventArgs)(state));
                this.GetSpecialitiesByCompleted(this, new GetSpecialitiesByCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetSpecialitiesByAsync(string lpu_Code, string branch_Code, System.Guid patientID, System.DateTime date, int loginType, bool isWordWrap, bool regOnly) {
            this.GetSpecialitiesByAsync(lpu_Code, branch_Code, patientID, date, loginType, isWordWrap, regOnly, null);
        }
        
        public void GetSpecialitiesByAsync(string lpu_Code, string branch_Code, System.Guid patientID, System.DateTime date, int loginType, bool isWordWrap, bool regOnly, object userState) {
            if ((this.onBeginGetSpecialitiesByDelegate == null)) {
                this.onBeginGetSpecialitiesByDelegate = new System.ServiceModel.ClientBase<MsgService>.BeginOperationDelegate(this.OnBeginGetSpecialitiesBy);
            }
            if ((this.onEndGetSpecialitiesByDelegate == null)) {
                this.onEndGetSpecialitiesByDelegate = new System.ServiceModel.ClientBase<MsgService>.EndOperationDelegate(this.OnEndGetSpecialitiesBy);
            }
            if ((this.onGetSpecialitiesByCompletedDelegate == null)) {
                this.onGetSpecialitiesByCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetSpecialitiesByCompleted);
            }
            base.InvokeAsync(this.onBeginGetSpecialitiesByDelegate, new object[] {
                        lpu_Code,
                        branch_Code,
                        patientID,
                        date,
                        loginType,
                        isWordWrap,
                        regOnly}, this.onEndGetSpecialitiesByDelegate, this.onGetSpecialitiesByCompletedDelegate, userState);
        }
        
        public SheduleInfo GetShedule(string lpu_code, string branch_code, System.Guid specialityID, System.Guid patientID, System.DateTime DateBegin, int loginType, bool regOnly) {
            return base.Channel.GetShedule(lpu_code, branch_code, specialityID, patientID, DateBegin, loginType, regOnly);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetShedule(string lpu_code, string branch_code, System.Guid specialityID, System.Guid patientID, System.DateTime DateBegin, int loginType, bool regOnly, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetShedule(lpu_code, branch_code, specialityID, patientID, DateBegin, loginType, regOnly, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public SheduleInfo EndGetShedule(System.IAsyncResult result) {
            return base.Channel.EndGetShedule(result);
        }
        
        private System.IAsyncResult OnBeginGetShedule(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string lpu_code = ((string)(inValues[0]));
            string branch_code = ((string)(inValues[1]));
            System.Guid specialityID = ((System.Guid)(inValues[2]));
            System.Guid patientID = ((System.Guid)(inValues[3]));
            System.DateTime DateBegin = ((System.DateTime)(inValues[4]));
            int loginType = ((int)(inValues[5]));
            bool regOnly = ((bool)(inValues[6]));
            return this.BeginGetShedule(lpu_code, branch_code, specialityID, patientID, DateBegin, loginType, regOnly, callback, asyncState);
        }
        
        private object[] OnEndGetShedule(System.IAsyncResult result) {
            SheduleInfo retVal = this.EndGetShedule(result);
            return new object[1] {retVal};
        }
        
        private void OnGetSheduleCompleted(object state) {
            if ((this.GetSheduleCompleted != null)) {
                System.ServiceModel.ClientBase<MsgService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<MsgService>.InvokeAsyncCompletedEventArgs)(state));
                this.GetSheduleCompleted(this, new GetSheduleCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetSheduleAsync(string lpu_code, string branch_code, System.Guid specialityID, System.Guid patientID, System.DateTime DateBegin, int loginType, bool regOnly) {
            this.GetSheduleAsync(lpu_code, branch_code, specialityID, patientID, DateBegin, loginType, regOnly, null);
        }
        
        public void GetSheduleAsync(string lpu_code, string branch_code, System.Guid specialityID, System.Guid patientID, System.DateTime DateBegin, int loginType, bool regOnly, object userState) {
            if ((this.onBeginGetSheduleDelegate == null)) {
                this.onBeginGetSheduleDelegate = new System.ServiceModel.ClientBase<MsgService>.BeginOperationDelegate(this.OnBeginGetShedule);
            }
            if ((this.onEndGetSheduleDelegate == null)) {
                this.onEndGetSheduleDelegate = new System.ServiceModel.ClientBase<MsgService>.EndOperationDelegate(this.OnEndGetShedule);
            }
            if ((this.onGetSheduleCompletedDelegate == null)) {
                this.onGetSheduleCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetSheduleCompleted);
            }
            base.InvokeAsync(this.onBeginGetSheduleDelegate, new object[] {
                        lpu_code,
                        branch_code,
                        specialityID,
                        patientID,
                        DateBegin,
                        loginType,
                        regOnly}, this.onEndGetSheduleDelegate, this.onGetSheduleCompletedDelegate, userState);
        }
        
        public SheduleInfo GetSheduleBy(string lpu_code, string branch_code, System.Guid specialityID, System.Guid patientID, System.DateTime DateBegin, int loginType, bool regOnly) {
            return base.Channel.GetSheduleBy(lpu_code, branch_code, specialityID, patientID, DateBegin, loginType, regOnly);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetSheduleBy(string lpu_code, string branch_code, System.Guid specialityID, System.Guid patientID, System.DateTime DateBegin, int loginType, bool regOnly, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetSheduleBy(lpu_code, branch_code, specialityID, patientID, DateBegin, loginType, regOnly, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public SheduleInfo EndGetSheduleBy(System.IAsyncResult result) {
            return base.Channel.EndGetSheduleBy(result);
        }
        
        private System.IAsyncResult OnBeginGetSheduleBy(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string lpu_code = ((string)(inValues[0]));
            string branch_code = ((string)(inValues[1]));
            System.Guid specialityID = ((System.Guid)(inValues[2]));
            System.Guid patientID = ((System.Guid)(inValues[3]));
            System.DateTime DateBegin = ((System.DateTime)(inValues[4]));
            int loginType = ((int)(inValues[5]));
            bool regOnly = ((bool)(inValues[6]));
            return this.BeginGetSheduleBy(lpu_code, branch_code, specialityID, patientID, DateBegin, loginType, regOnly, callback, asyncState);
        }
        
        private object[] OnEndGetSheduleBy(System.IAsyncResult result) {
            SheduleInfo retVal = this.EndGetSheduleBy(result);
            return new object[1] {retVal};
        }
        
        private void OnGetSheduleByCompleted(object state) {
            if ((this.GetSheduleByCompleted != null)) {
                System.ServiceModel.ClientBase<MsgService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<MsgService>.InvokeAsyncCompletedEventArgs)(state));
                this.GetSheduleByCompleted(this, new GetSheduleByCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetSheduleByAsync(string lpu_code, string branch_code, System.Guid specialityID, System.Guid patientID, System.DateTime DateBegin, int loginType, bool regOnly) {
            this.GetSheduleByAsync(lpu_code, branch_code, specialityID, patientID, DateBegin, loginType, regOnly, null);
        }
        
        public void GetSheduleByAsync(string lpu_code, string branch_code, System.Guid specialityID, System.Guid patientID, System.DateTime DateBegin, int loginType, bool regOnly, object userState) {
            if ((this.onBeginGetSheduleByDelegate == null)) {
                this.onBeginGetSheduleByDelegate = new System.ServiceModel.ClientBase<MsgService>.BeginOperationDelegate(this.OnBeginGetSheduleBy);
            }
            if ((this.onEndGetSheduleByDelegate == null)) {
                this.onEndGetSheduleByDelegate = new System.ServiceModel.ClientBase<MsgService>.EndOperationDelegate(this.OnEndGetSheduleBy);
            }
            if ((this.onGetSheduleByCompletedDelegate == null)) {
                this.onGetSheduleByCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetSheduleByCompleted);
            }
            base.InvokeAsync(this.onBeginGetSheduleByDelegate, new object[] {
                        lpu_code,
                        branch_code,
                        specialityID,
                        patientID,
                        DateBegin,
                        loginType,
                        regOnly}, this.onEndGetSheduleByDelegate, this.onGetSheduleByCompletedDelegate, userState);
        }
        
        public Availability CheckRecordAvailability(string lpu_code, string branch_code, System.Guid patientID, Day day, bool lpuOnly, bool regOnly) {
            return base.Channel.CheckRecordAvailability(lpu_code, branch_code, patientID, day, lpuOnly, regOnly);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginCheckRecordAvailability(string lpu_code, string branch_code, System.Guid patientID, Day day, bool lpuOnly, bool regOnly, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginCheckRecordAvailability(lpu_code, branch_code, patientID, day, lpuOnly, regOnly, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public Availability EndCheckRecordAvailability(System.IAsyncResult result) {
            return base.Channel.EndCheckRecordAvailability(result);
        }
        
        private System.IAsyncResult OnBeginCheckRecordAvailability(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string lpu_code = ((string)(inValues[0]));
            string branch_code = ((string)(inValues[1]));
            System.Guid patientID = ((System.Guid)(inValues[2]));
            Day day = ((Day)(inValues[3]));
            bool lpuOnly = ((bool)(inValues[4]));
            bool regOnly = ((bool)(inValues[5]));
            return this.BeginCheckRecordAvailability(lpu_code, branch_code, patientID, day, lpuOnly, regOnly, callback, asyncState);
        }
        
        private object[] OnEndCheckRecordAvailability(System.IAsyncResult result) {
            Availability retVal = this.EndCheckRecordAvailability(result);
            return new object[1] {retVal};
        }
        
        private void OnCheckRecordAvailabilityCompleted(object state) {
            if ((this.CheckRecordAvailabilityCompleted != null)) {
                System.ServiceModel.ClientBase<MsgService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<MsgService>.InvokeAsyncCompletedEventArgs)(state));
                this.CheckRecordAvailabilityCompleted(this, new CheckRecordAvailabilityCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void CheckRecordAvailabilityAsync(string lpu_code, string branch_code, System.Guid patientID, Day day, bool lpuOnly, bool regOnly) {
            this.CheckRecordAvailabilityAsync(lpu_code, branch_code, patientID, day, lpuOnly, regOnly, null);
        }
        
        public void CheckRecordAvailabilityAsync(string lpu_code, string branch_code, System.Guid patientID, Day day, bool lpuOnly, bool regOnly, object userState) {
            if ((this.onBeginCheckRecordAvailabilityDelegate == null)) {
                this.onBeginCheckRecordAvailabilityDelegate = new System.ServiceModel.ClientBase<MsgService>.BeginOperationDelegate(this.OnBeginCheckRecordAvailability);
            }
            if ((this.onEndCheckRecordAvailabilityDelegate == null)) {
                this.onEndCheckRecordAvailabilityDelegate = new System.ServiceModel.ClientBase<MsgService>.EndOperationDelegate(this.OnEndCheckRecordAvailability);
            }
            if ((this.onCheckRecordAvailabilityCompletedDelegate == null)) {
                this.onCheckRecordAvailabilityCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCheckRecordAvailabilityCompleted);
            }
            base.InvokeAsync(this.onBeginCheckRecordAvailabilityDelegate, new object[] {
                        lpu_code,
                        branch_code,
                        patientID,
                        day,
                        lpuOnly,
                        regOnly}, this.onEndCheckRecordAvailabilityDelegate, this.onCheckRecordAvailabilityCompletedDelegate, userState);
        }
        
        public TicketsInfo GetTickets(System.Guid SheduleItemId, bool hasAvailableTickets) {
            return base.Channel.GetTickets(SheduleItemId, hasAvailableTickets);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginGetTickets(System.Guid SheduleItemId, bool hasAvailableTickets, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetTickets(SheduleItemId, hasAvailableTickets, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public TicketsInfo EndGetTickets(System.IAsyncResult result) {
            return base.Channel.EndGetTickets(result);
        }
        
        private System.IAsyncResult OnBeginGetTickets(object[] inValues, System.AsyncCallback callback, object asyncState) {
            System.Guid SheduleItemId = ((System.Guid)(inValues[0]));
            bool hasAvailableTickets = ((bool)(inValues[1]));
            return this.BeginGetTickets(SheduleItemId, hasAvailableTickets, callback, asyncState);
        }
        
        private object[] OnEndGetTickets(System.IAsyncResult result) {
            TicketsInfo retVal = this.EndGetTickets(result);
            return new object[1] {retVal};
        }
        
        private void OnGetTicketsCompleted(object state) {
            if ((this.GetTicketsCompleted != null)) {
                System.ServiceModel.ClientBase<MsgService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<MsgService>.InvokeAsyncCompletedEventArgs)(state));
                this.GetTicketsCompleted(this, new GetTicketsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetTicketsAsync(System.Guid SheduleItemId, bool hasAvailableTickets) {
            this.GetTicketsAsync(SheduleItemId, hasAvailableTickets, null);
        }
        
        public void GetTicketsAsync(System.Guid SheduleItemId, bool hasAvailableTickets, object userState) {
            if ((this.onBeginGetTicketsDelegate == null)) {
                this.onBeginGetTicketsDelegate = new System.ServiceModel.ClientBase<MsgService>.BeginOperationDelegate(this.OnBeginGetTickets);
            }
            if ((this.onEndGetTicketsDelegate == null)) {
                this.onEndGetTicketsDelegate = new System.ServiceModel.ClientBase<MsgService>.EndOperationDelegate(this.OnEndGetTickets);
            }
            if ((this.onGetTicketsCompletedDelegate == null)) {
                this.onGetTicketsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetTicketsCompleted);
            }
            base.InvokeAsync(this.onBeginGetTicketsDelegate, new object[] {
                        SheduleItemId,
                        hasAvailableTickets}, this.onEndGetTicketsDelegate, this.onGetTicketsCompletedDelegate, userState);
        }
        
        public RecordInfo RecordPerson(System.Guid patientID, System.Guid TicketId, string printMode, string templateName) {
            return base.Channel.RecordPerson(patientID, TicketId, printMode, templateName);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginRecordPerson(System.Guid patientID, System.Guid TicketId, string printMode, string templateName, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginRecordPerson(patientID, TicketId, printMode, templateName, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public RecordInfo EndRecordPerson(System.IAsyncResult result) {
            return base.Channel.EndRecordPerson(result);
        }
        
        private System.IAsyncResult OnBeginRecordPerson(object[] inValues, System.AsyncCallback callback, object asyncState) {
            System.Guid patientID = ((System.Guid)(inValues[0]));
            System.Guid TicketId = ((System.Guid)(inValues[1]));
            string printMode = ((string)(inValues[2]));
            string templateName = ((string)(inValues[3]));
            return this.BeginRecordPerson(patientID, TicketId, printMode, templateName, callback, asyncState);
        }
        
        private object[] OnEndRecordPerson(System.IAsyncResult result) {
            RecordInfo retVal = this.EndRecordPerson(result);
            return new object[1] {retVal};
        }
        
        private void OnRecordPersonCompleted(object state) {
            if ((this.RecordPersonCompleted != null)) {
                System.ServiceModel.ClientBase<MsgService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<MsgService>.InvokeAsyncCompletedEventArgs)(state));
                this.RecordPersonCompleted(this, new RecordPersonCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void RecordPersonAsync(System.Guid patientID, System.Guid TicketId, string printMode, string templateName) {
            this.RecordPersonAsync(patientID, TicketId, printMode, templateName, null);
        }
        
        public void RecordPersonAsync(System.Guid patientID, System.Guid TicketId, string printMode, string templateName, object userState) {
            if ((this.onBeginRecordPersonDelegate == null)) {
                this.onBeginRecordPersonDelegate = new System.ServiceModel.ClientBase<MsgService>.BeginOperationDelegate(this.OnBeginRecordPerson);
            }
            if ((this.onEndRecordPersonDelegate == null)) {
                this.onEndRecordPersonDelegate = new System.ServiceModel.ClientBase<MsgService>.EndOperationDelegate(this.OnEndRecordPerson);
            }
            if ((this.onRecordPersonCompletedDelegate == null)) {
                this.onRecordPersonCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnRecordPersonCompleted);
            }
            base.InvokeAsync(this.onBeginRecordPersonDelegate, new object[] {
                        patientID,
                        TicketId,
                        printMode,
                        templateName}, this.onEndRecordPersonDelegate, this.onRecordPersonCompletedDelegate, userState);
        }
        
        public RecordInfo CancelRecord(System.Guid patientID, int TicketCode) {
            return base.Channel.CancelRecord(patientID, TicketCode);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginCancelRecord(System.Guid patientID, int TicketCode, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginCancelRecord(patientID, TicketCode, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public RecordInfo EndCancelRecord(System.IAsyncResult result) {
            return base.Channel.EndCancelRecord(result);
        }
        
        private System.IAsyncResult OnBeginCancelRecord(object[] inValues, System.AsyncCallback callback, object asyncState) {
            System.Guid patientID = ((System.Guid)(inValues[0]));
            int TicketCode = ((int)(inValues[1]));
            return this.BeginCancelRecord(patientID, TicketCode, callback, asyncState);
        }
        
        private object[] OnEndCancelRecord(System.IAsyncResult result) {
            RecordInfo retVal = this.EndCancelRecord(result);
            return new object[1] {retVal};
        }
        
        private void OnCancelRecordCompleted(object state) {
            if ((this.CancelRecordCompleted != null)) {
                System.ServiceModel.ClientBase<MsgService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<MsgService>.InvokeAsyncCompletedEventArgs)(state));
                this.CancelRecordCompleted(this, new CancelRecordCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void CancelRecordAsync(System.Guid patientID, int TicketCode) {
            this.CancelRecordAsync(patientID, TicketCode, null);
        }
        
        public void CancelRecordAsync(System.Guid patientID, int TicketCode, object userState) {
            if ((this.onBeginCancelRecordDelegate == null)) {
                this.onBeginCancelRecordDelegate = new System.ServiceModel.ClientBase<MsgService>.BeginOperationDelegate(this.OnBeginCancelRecord);
            }
            if ((this.onEndCancelRecordDelegate == null)) {
                this.onEndCancelRecordDelegate = new System.ServiceModel.ClientBase<MsgService>.EndOperationDelegate(this.OnEndCancelRecord);
            }
            if ((this.onCancelRecordCompletedDelegate == null)) {
                this.onCancelRecordCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCancelRecordCompleted);
            }
            base.InvokeAsync(this.onBeginCancelRecordDelegate, new object[] {
                        patientID,
                        TicketCode}, this.onEndCancelRecordDelegate, this.onCancelRecordCompletedDelegate, userState);
        }
    }
}
