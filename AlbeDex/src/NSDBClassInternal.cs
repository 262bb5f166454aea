using System;
using System.Collections;
using System.Collections.Generic;

namespace AlbeDex
{
    /// <summary>
    /// Handler of the per-type OnNew/OnEdit/OnDelete events, called with the record's id.
    /// </summary>
    public delegate void NSObjectModified(int id);

    /// <summary>
    /// Per-type state that NSCDBClass2 keeps for each class deriving from it.
    /// </summary>
    public class NSDBClassInternal
    {
        public bool initialized = false;
        public string connectionString;
        public string tableName;
        public string orgTableName;
        public string _idField;
        public bool isIDReadOnly = false;

        public string allFields = "";
        public string nonBlobFields = "";
        public string blobFields = "";
        public Hashtable dbfields = new Hashtable();
        public Hashtable dbnonblobfields = new Hashtable();

        public List<NSObjectModified> OnNew = new List<NSObjectModified>();
        public List<NSObjectModified> OnEdit = new List<NSObjectModified>();
        public List<NSObjectModified> OnDelete = new List<NSObjectModified>();
    }

    /// <summary>
    /// Given to BeforeSave, BeforeLoad and BeforeDelete; a handler sets Cancel to stop the action.
    /// </summary>
    public class NSBeforeModifyEventArgs : System.ComponentModel.CancelEventArgs
    {
    }

    /// <summary>
    /// On a record class it turns on the serializedProps column; on a public field or property it
    /// puts that member into the column's JSON.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Property, Inherited = true)]
    public class NSSerializedField : Attribute
    {
    }
}
