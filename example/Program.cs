// Does the COM client's part: creates KAcMcofu (with new, as there is no COM here) and calls each
// of its members once against the application server.
// Arguments: server as host:port (localhost:9010), service name (KAcMcofu), user (admin), password (clave).
using System;
using KAcMcofuBD;

static class Example
{
    /// <summary>
    /// Arrays print as a bracketed, comma-separated list of their items, so { "a", "b" } shows as
    /// [a, b]; any other value goes through Convert.ToString, which turns null into an empty
    /// string.
    /// </summary>
    static string Show(object value)
    {
        var items = value as object[];
        return items == null ? Convert.ToString(value) : "[" + string.Join(", ", items) + "]";
    }

    static void Main(string[] args)
    {
        // Positional argument i, or the fallback when fewer arguments were given.
        string Arg(int i, string fallback) => args.Length > i ? args[i] : fallback;
        var client = new KAcMcofu();
        client.Set_Appserver(Arg(0, "localhost:9010"), Arg(1, "KAcMcofu"));
        // owner goes by reference to each provider call that takes OwnerData and starts out null.
        object output, owner = null;
        string error;
        int res = client.ProgramLogin(new object[] { Arg(2, "admin"), Arg(3, "clave") }, out output, out error);
        Console.WriteLine("ProgramLogin: " + res + " " + Show(output) + " " + error);
        client.AsignaEmpresa(new object[] { "EMP01" });
        Console.WriteLine("AsignaEmpresa: EMP01");
        int count;
        object result = client.AS_ApplyUpdates("Clientes", "C001 Ana Gomez\nC002 Luis Perez", 0, out count, ref owner);
        // A DBNull result is printed as Null rather than through Show.
        Console.WriteLine("AS_ApplyUpdates: errors " + count + ", result " + (result is DBNull ? "Null" : Show(result)));
        // param goes by reference to AS_GetRecords and is then reused for AS_Execute, whose value
        // for it is printed as the number of records removed.
        object param = DBNull.Value;
        result = client.AS_GetRecords("Clientes", -1, out count, 0, "", ref param, ref owner);
        Console.WriteLine("AS_GetRecords (" + count + "):\n" + result);
        Console.WriteLine("AS_GetProviderNames: " + client.AS_GetProviderNames());
        Console.WriteLine("AS_GetParams: " + client.AS_GetParams("Clientes", ref owner));
        Console.WriteLine("AS_RowRequest: " + client.AS_RowRequest("Clientes", "C002", 0, ref owner));
        Console.WriteLine("AS_DataRequest: " + client.AS_DataRequest("Clientes", new object[] { "C001", "C002" }));
        client.AS_Execute("Clientes", "Luis", ref param, ref owner);
        Console.WriteLine("AS_Execute: removed " + param);
        res = client.Generic(new object[] { "uno", "dos" }, out output);
        Console.WriteLine("Generic: " + res + " " + Show(output));
        Console.WriteLine("BuscarFechaServidor: " + client.BuscarFechaServidor());
        client.ActualizarSalidas("NOM001");
        Console.WriteLine("ActualizarSalidas: NOM001");
        client.BuscarPathProgramaArreglo(new object[] { "NOM001", "CON002" }, "/p", "A", Arg(2, "admin"), out output);
        Console.WriteLine("BuscarPathProgramaArreglo: " + Show(output));
        Console.WriteLine("GenerarRMT: " + client.GenerarRMT(new object[] { "RMT01", 2026, 12 }));
        // Item 0 is the statement and the rest are its parameters in order.
        res = client.EjecutarSQL(new object[] { "UPDATE clientes SET activo = @p1 WHERE id = @p2", 1, "C001" }, out output, out error);
        Console.WriteLine("EjecutarSQL: " + res + " " + Show(output) + " " + error);
        client.Dispose();
    }
}
