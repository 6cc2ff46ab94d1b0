using System;

namespace SQLiteShared
{
    [Flags]
    public enum SQLiteOpenFlags
    {
        ReadOnly                     = 0x00000001,
        ReadWrite                    = 0x00000002,
        Create                       = 0x00000004,
        NoMutex                      = 0x00008000,
        FullMutex                    = 0x00010000,
        SharedCache                  = 0x00020000,
        PrivateCache                 = 0x00040000,
        ProtectionComplete           = 0x00100000,
        ProtectionCompleteUnlessOpen = 0x00200000,
        ProtectionCompleteUntilFirstUserAuthentication = 0x00300000,
        ProtectionNone               = 0x00400000
    }

    /// <summary>
    /// Flags defining the behavior of any given table.
    /// </summary>
    [Flags]
    public enum CreateFlags
    {
        None = 0x000,
        ImplicitPK = 0x001, // create a primary key for field with name Id
        ImplicitIndex = 0x002, // create an index for field with name [classname]Id
        AllImplicit = 0x003, // do both above

        AutoIncPK = 0x004, // force PK field to be auto inc

        FullTextSearch3 = 0x100, // enable fts3
        FullTextSearch4 = 0x200  // enable fts4
    }

    /// <summary>
    /// Kind of change made to a table.
    /// </summary>
    public enum NotifyTableChangedAction
    {
        Insert,
        Update,
        Delete
    }
}
