namespace Domain.type
{
    /// <summary>
    /// Where an entity or DTO stands against the database. The DAOs sort by it in descending
    /// order so that deletions come before inserts and inserts before updates, so keep the
    /// numbers. The callers name the same four states under several names; each one after the
    /// first of its group is another name for the same value.
    /// </summary>
    public enum State
    {
        UNCHANGED = 0,
        NotChanged = UNCHANGED,
        consistent = UNCHANGED,
        Attached = UNCHANGED,
        Detached = UNCHANGED,
        Live = UNCHANGED,
        Original = UNCHANGED,
        Persisted = UNCHANGED,

        MODIFIED = 1,
        CHANGED = MODIFIED,

        NEW = 2,
        New = NEW,
        INSERT = NEW,
        ADDED = NEW,
        CopiarTalhaoParaAnoAgricola = NEW,

        DELETED = 3,
        Deleted = DELETED,
        DELETE = DELETED,
        Deletion = DELETED,
        Destroyed = DELETED,
        Removed = DELETED,
        Transient = DELETED,
        E = DELETED
    }
}
