namespace DRADAVAN
{
    /// <summary>
    /// Result of the database functions; Database.DatabaseError_Message gives each its text.
    /// </summary>
    public enum DatabaseError
    {
        OK,
        AdapterError,
        ArgumentError,
        ColumnNameError,
        CommandError,
        ConnectionStateError,
        DataError,
        DataFieldError,
        DataSetError,
        DataSourceError,
        DataTableError,
        ExceptionOccurred,
        QueryError,
        ReaderError,
        TableNameError,
        UnknownError
    }
}
