namespace KAcMcofuBD.ServiceReference {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://kactus", ConfigurationName="ServiceReference.IKAcMcofuWCF", SessionMode=System.ServiceModel.SessionMode.Required)]
    public interface IKAcMcofuWCF {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKAcMcofuWCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKAcMcofuWCF/AS_ApplyUpdatesResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKAcMcofuWCF/AS_GetRecords", ReplyAction="http://kactus/IKAcMcofuWCF/AS_GetRecordsResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKAcMcofuWCF/AS_DataRequest", ReplyAction="http://kactus/IKAcMcofuWCF/AS_DataRequestResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        object AS_DataRequest(string ProviderName, object[] Data);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKAcMcofuWCF/AS_GetProviderNames", ReplyAction="http://kactus/IKAcMcofuWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKAcMcofuWCF/AS_GetParams", ReplyAction="http://kactus/IKAcMcofuWCF/AS_GetParamsResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKAcMcofuWCF/AS_RowRequest", ReplyAction="http://kactus/IKAcMcofuWCF/AS_RowRequestResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKAcMcofuWCF/AS_Execute", ReplyAction="http://kactus/IKAcMcofuWCF/AS_ExecuteResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKAcMcofuWCF/ProgramLogin", ReplyAction="http://kactus/IKAcMcofuWCF/ProgramLoginResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKAcMcofuWCF/Generic", ReplyAction="http://kactus/IKAcMcofuWCF/GenericResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);

        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKAcMcofuWCF/BuscarFechaServidor", ReplyAction = "http://kactus/IKAcMcofuWCF/BuscarFechaServidorResponse")]
        System.DateTime BuscarFechaServidor();
        
        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKAcMcofuWCF/ActualizarSalidas", ReplyAction = "http://kactus/IKAcMcofuWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKAcMcofuWCF/BuscarPathProgramaArreglo", ReplyAction="http://kactus/IKAcMcofuWCF/BuscarPathProgramaArregloResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);
        
        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKAcMcofuWCF/GenerarRMT", ReplyAction = "http://kactus/IKAcMcofuWCF/GenerarRMTResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);
        
        [System.ServiceModel.OperationContractAttribute(Action = "http://kactus/IKAcMcofuWCF/AsignaEmpresa", ReplyAction = "http://kactus/IKAcMcofuWCF/AsignaEmpresaResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKAcMcofuWCF/EjecutarSQL", ReplyAction="http://kactus/IKAcMcofuWCF/EjecutarSQLResponse")]
        [System.ServiceModel.ServiceKnownType(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
    }
}
