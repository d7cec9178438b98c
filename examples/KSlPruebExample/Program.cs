// The host's part: what the Delphi DataSnap client does with KSlPruebBD.KSlPrueb, created over COM there
// and directly here. Arguments: host:port, service, user, password.
using System;
using System.Text;
using KSlPruebBD;

namespace KSlPruebExample
{
    /// <summary>
    /// Runs one session against a Kactus server the way a Delphi host would, printing each answer,
    /// and returns 1 if login fails, otherwise 0.
    /// </summary>
    public class Program
    {
        public static int Main(string[] args)
        {
            using (KSlPrueb kactus = new KSlPrueb())
            {
                // One object is used through two interfaces: IKSlPrueb for the Kactus calls and
                // Midas.IAppServer for the DataSnap provider calls.
                IKSlPrueb kslPrueb = kactus;
                Midas.IAppServer appServer = kactus;
                object dataOut;
                string error;
                kslPrueb.Set_Appserver(args[0], args[1]);
                int login = kslPrueb.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out error);
                // dataOut is indexed only on success, because a failed login may leave it with no
                // elements.
                Console.WriteLine("ProgramLogin: " + login + " " + (login == 0 ? ((object[])dataOut)[0] : error));
                if (login != 0)
                {
                    return 1;
                }
                // Later EjecutarSQL calls run for this company.
                kslPrueb.AsignaEmpresa(new object[] { "EMPRESA01" });

                int errors;
                int records;
                object ownerData = null;
                // AS_GetRecords accepts DBNull, a single value or an array here, and leaves the
                // variable as an empty string.
                object parameters = DBNull.Value;
                object applied = appServer.AS_ApplyUpdates("dspEmpleados", Encoding.UTF8.GetBytes("<DATAPACKET>Empleado 1</DATAPACKET>"), -1, out errors, ref ownerData);
                // A null answer from the server arrives as DBNull, so the output names it instead
                // of printing an empty value.
                Console.WriteLine("AS_ApplyUpdates: " + errors + " errors, answer " + (applied is DBNull ? "DBNull" : applied));
                // Returns the packet last applied to the same provider, so the cast to byte[]
                // relies on the AS_ApplyUpdates call above.
                byte[] packet = (byte[])appServer.AS_GetRecords("dspEmpleados", -1, out records, 0, "", ref parameters, ref ownerData);
                Console.WriteLine("AS_GetRecords: " + Encoding.UTF8.GetString(packet));
                Console.WriteLine("AS_GetProviderNames: " + appServer.AS_GetProviderNames());

                Console.WriteLine("BuscarFechaServidor: " + kslPrueb.BuscarFechaServidor());
                int sql = kslPrueb.EjecutarSQL(new object[] { "SELECT * FROM EMPLEADOS" }, out dataOut, out error);
                Console.WriteLine("EjecutarSQL: " + sql + " " + string.Join(" | ", (object[])dataOut) + error);
                kslPrueb.Generic(new object[] { "NOMINA", 2026 }, out dataOut);
                Console.WriteLine("Generic: " + string.Join(" | ", (object[])dataOut));
                kslPrueb.BuscarPathProgramaArreglo(new object[] { "NMNOMINA", "SLSELECC" }, "", "U", args[2], out dataOut);
                Console.WriteLine("BuscarPathProgramaArreglo: " + string.Join(" | ", (object[])dataOut));
                Console.WriteLine("GenerarRMT: " + kslPrueb.GenerarRMT(new object[] { "RMT1", "RMT2", "RMT3" }));
                kslPrueb.ActualizarSalidas("NMNOMINA");
                Console.WriteLine("ActualizarSalidas: NMNOMINA");
            }
            return 0;
        }
    }
}
