using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using WellaVio.Types;

namespace WellaVio.Data
{
    /// <summary>A database object as the framework sees it: settings, wrapper, retries, transaction.</summary>
    public interface IDBBase
    {
        string Name { get; }
        string ConnectionString { get; }
        string ProviderName { get; }
        int ConnectionFailedExeceptionNumber { get; }
        IbgDatabase bgDatabase { get; }
        void Reset();
        bool AskForRetry();
        void RaiseRetrySuccess();
        void WaitTransaction();
        bool IsInTransaction { get; }
        DbTransaction LocalTransaction { get; }
        void StartTransaction();
        void Commit();
        void Rollback();
        bool TestDBConnection();
        DateTime GetNow();
        IDBEntityBase CreateInstance(Type type);
        IDBEntityListBase CreateListInstanceFromListType(Type type);
    }

    /// <summary>The stored-procedure gateway that bgDatabase and MioRemotingDatabase share.</summary>
    public interface IbgDatabase
    {
        void Close(IDataReader dbOut);
        IbgDataReader ExecuteReader(string storedProcedureName, params object[] parameterValues);
        IbgDataReader ExecuteReader(DbTransaction transaction, string storedProcedureName, params object[] parameterValues);
        object ExecuteScalar(string storedProcedureName, params object[] parameterValues);
        object ExecuteScalar(DbTransaction transaction, string storedProcedureName, params object[] parameterValues);
        int ExecuteNonQuery(string storedProcedureName, params object[] parameterValues);
        int ExecuteNonQuery(DbTransaction transaction, string storedProcedureName, params object[] parameterValues);
        DbConnection CreateConnection();
    }

    public interface IbgDataReader : IDataReader
    {
        byte[] GetBytes(int i);
        bool? GetBoolean(string name);
    }

    public interface IDBEntityBase : IParsable
    {
        long ID { get; set; }
        string DisplayName { get; }
        string ErrorMsg();
        bool Select(long ID);
        long Insert();
        bool Update();
        IDBEntityListBase GetListInstance();
    }

    public interface IDBEntityListBase : IList
    {
        Type ItemType { get; }
        void SelectAll();
        void Sort(string propertyName);
    }

    public interface IDBVersion
    {
        long ID { get; }
        string Version { get; }
        DateTime Date { get; }
    }

    public interface IColumnInfo
    {
        string Name { get; }
        int MaxLeght { get; }
        Type Type { get; }
    }

    /// <summary>A list handed to web clients in pages.</summary>
    public interface IWebList
    {
        Type ItemType { get; }
        List<object> AsGeneric { get; }
        int Pages { get; set; }
    }

    /// <summary>Marks an entity that is sent to web clients.</summary>
    public interface IWebObject
    {
    }

    /// <summary>Marks an object sent to web clients that is not a database entity.</summary>
    public interface IWebCustomObject
    {
    }

    /// <summary>Marks a database-backed list or list item.</summary>
    public interface IDBList
    {
    }

    public interface IEntityWithErrors
    {
        long ID { get; }
        string ErrorMsg();
        bool NoError { get; }
    }

    /// <summary>A table whose rows carry a HASH over their [BlockProp] values.</summary>
    public interface ISecTables
    {
        string HASH { get; set; }
        bool UpdateHash { get; }
    }

    /// <summary>Marks a property that enters the row HASH of an ISecTables entity.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class BlockProp : Attribute
    {
    }

    public enum Deleteds
    {
        Ok = 0,
        Deleted = 1
    }

    public interface IbgByRefProxy
    {
        object Instance { get; set; }
    }
}
