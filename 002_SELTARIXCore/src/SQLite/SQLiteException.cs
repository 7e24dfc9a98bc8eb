/*
 * Exception carrying the SQLite3 result code that caused it next to its message; the constructor
 * is protected, so outside code creates it through New.
 */
using System;
using System.Collections.Concurrent;
using System.Linq.Expressions;
using Newtonsoft.Json;

namespace SQLite
{
  public class SQLiteException : Exception
  {
    protected SQLiteException(SQLite3.Result r, string message) : base(message)
    {
      Result = r;
    }

    public SQLite3.Result Result { get; private set; }

    public static SQLiteException New(SQLite3.Result r, String message)
    {
      return new SQLiteException(r, message);
    }
  }
}
