/*
 * Adds a per-connection mutex to a SQLite connection. Lock enters a Monitor on a private object
 * and returns a handle whose Dispose releases it, so callers can wrap database work in a using
 * block.
 */
namespace SQLite {
	using System;
	using System.Threading;
	using SQLite;

	internal class SQLiteConnectionWithLock : SQLiteConnection {
		private readonly object lockPoint = new object();
		public SQLiteConnectionWithLock(SQLiteConnectionString connectionString, SQLiteOpenFlags openFlags) : 
				base(connectionString.DatabasePath, openFlags, connectionString.StoreDateTimeAsTicks) {
		}
		
		/// <summary>
		/// Dispose the handle on the thread that called Lock, because Monitor.Exit throws on any
		/// other thread.
		/// </summary>
		public IDisposable Lock() {
			return new LockWrapper(this.lockPoint);
		}
		
		private class LockWrapper : IDisposable {
			private object lockPoint;
			public LockWrapper(object lockPoint) {
				this.lockPoint = lockPoint;
				Monitor.Enter(this.lockPoint);
			}
			
			public void Dispose() {
				Monitor.Exit(this.lockPoint);
			}
		}
	}
}
