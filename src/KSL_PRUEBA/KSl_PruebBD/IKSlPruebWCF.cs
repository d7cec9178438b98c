namespace KSlPruebBD.ServiceReference
{
    using System;
    using System.ServiceModel;
    using System.CodeDom.Compiler;

    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContractAttribute(ConfigurationName = "ServiceReference.IKSlPruebWCF", Namespace = "http://kactus", SessionMode = SessionMode.Required)]
    public interface IKSlPruebWCF
    {
        [OperationContractAttribute(Action = "http://kactus/IKSlPruebWCF/AS_ApplyUpdates", ReplyAction = "http://kactus/IKSlPruebWCF/AS_ApplyUpdatesResponse")]
        [ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);

        [OperationContractAttribute(Action = "http://kactus/IKSlPruebWCF/AS_GetRecords", ReplyAction = "http://kactus/IKSlPruebWCF/AS_GetRecordsResponse")]
        [ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);

        [OperationContractAttribute(Action = "http://kactus/IKSlPruebWCF/AS_DataRequest", ReplyAction = "http://kactus/IKSlPruebWCF/AS_DataRequestResponse")]
        [ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_DataRequest(string ProviderName, object[] Data);

        [OperationContractAttribute(Action = "http://kactus/IKSlPruebWCF/AS_GetProviderNames", ReplyAction = "http://kactus/IKSlPruebWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();

        [OperationContractAttribute(Action = "http://kactus/IKSlPruebWCF/AS_GetParams", ReplyAction = "http://kactus/IKSlPruebWCF/AS_GetParamsResponse")]
        [ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);

        [OperationContractAttribute(Action = "http://kactus/IKSlPruebWCF/AS_RowRequest", ReplyAction = "http://kactus/IKSlPruebWCF/AS_RowRequestResponse")]
        [ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);

        [OperationContractAttribute(Action = "http://kactus/IKSlPruebWCF/AS_Execute", ReplyAction = "http://kactus/IKSlPruebWCF/AS_ExecuteResponse")]
        [ServiceKnownTypeAttribute(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);

        [OperationContractAttribute(Action = "http://kactus/IKSlPruebWCF/ProgramLogin", ReplyAction = "http://kactus/IKSlPruebWCF/ProgramLoginResponse")]
        [ServiceKnownTypeAttribute(typeof(object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);

        [OperationContractAttribute(Action = "http://kactus/IKSlPruebWCF/Generic", ReplyAction = "http://kactus/IKSlPruebWCF/GenericResponse")]
        [ServiceKnownTypeAttribute(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);

        [OperationContractAttribute(Action = "http://kactus/IKSlPruebWCF/BuscarFechaServidor", ReplyAction = "http://kactus/IKSlPruebWCF/BuscarFechaServidorResponse")]
        System.DateTime BuscarFechaServidor();

        [OperationContractAttribute(Action = "http://kactus/IKSlPruebWCF/ActualizarSalidas", ReplyAction = "http://kactus/IKSlPruebWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);

        [OperationContractAttribute(Action = "http://kactus/IKSlPruebWCF/BuscarPathProgramaArreglo", ReplyAction = "http://kactus/IKSlPruebWCF/BuscarPathProgramaArregloResponse")]
        [ServiceKnownTypeAttribute(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);

        [OperationContractAttribute(Action = "http://kactus/IKSlPruebWCF/GenerarRMT", ReplyAction = "http://kactus/IKSlPruebWCF/GenerarRMTResponse")]
        [ServiceKnownTypeAttribute(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);

        [OperationContractAttribute(Action = "http://kactus/IKSlPruebWCF/AsignaEmpresa", ReplyAction = "http://kactus/IKSlPruebWCF/AsignaEmpresaResponse")]
        [ServiceKnownTypeAttribute(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);

        [OperationContractAttribute(Action = "http://kactus/IKSlPruebWCF/EjecutarSQL", ReplyAction = "http://kactus/IKSlPruebWCF/EjecutarSQLResponse")]
        [ServiceKnownTypeAttribute(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
    }
}
