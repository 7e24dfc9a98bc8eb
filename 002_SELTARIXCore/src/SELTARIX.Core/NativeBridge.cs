/*
 * Keeps one SQLite connection per database file name, opening it from the user's personal folder
 * on first request and returning that same connection afterwards.
 */
using System;
using System.Collections.Generic;
using SQLite;

namespace SELTARIX.Core
{
	class NativeBridge
	{
		static readonly Dictionary<string, SQLiteConnection> connections = new Dictionary<string, SQLiteConnection>();
		public static object SyncRoot = new object();

		public static SQLiteConnection GetConnection(string databaseName)
		{
			// The lookup and the add happen under one lock, so two threads asking for a new name
			// cannot both open a connection, which would make the second Add throw.
			lock (SyncRoot)
			{
				if (connections.ContainsKey(databaseName))
				{
					return connections[databaseName];
				}

				var folderPath
					= System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
				var databasePath
					= System.IO.Path.Combine(folderPath, databaseName);
				var connection
					= new SQLiteConnection(databasePath, false);

				connections.Add(databaseName, connection);

				return connection;
			}
		}
	}
}
