using System;
using System.Collections;
using SmartFoxClientAPI.Data;

namespace SmartFoxClientAPI.Data
{
	/// <summary>
	/// A <em>Buddy</em> represents the concept of buddy in a buddy list, it holds the buddy name, a flag to determine if it is logged in or not and a set of buddy variables.
	/// </summary>
	/// <seealso cref="SmartFoxClientAPI.SmartFoxClient#roomAdd"/> 
	/// <seealso cref="SmartFoxClientAPI.Data.BuddyVariable"/> 
	/// <seealso cref="SmartFoxClientAPI.Entities.Room"/> 
	public class Buddy
	{
		private int id;
		private string name;
		private bool isOnline;
		private bool isBlocked;
		private Hashtable variables;
	
		/// <summary>
		/// Creates a new <em>Buddy</em> object.
		/// </summary>
		/// <param name="id">the buddy id.</param>
		/// <param name="name">the buddy name.</param>
		/// <param name="isOnline">True if the buddy is online, False otherwise.</param>
		/// <param name="isBlocked">True if the buddy is blocked, False otherwise.</param>
		public Buddy(int id, String name, bool isOnline, bool isBlocked) : this(id, name, isOnline, isBlocked, new Hashtable())
		{
		}

		/// <summary>
		/// Creates a new <em>Buddy</em> object.
		/// </summary>
		/// <param name="id">the buddy id.</param>
		/// <param name="name">the buddy name.</param>
		/// <param name="isOnline">True if the buddy is online, False otherwise.</param>
		/// <param name="isBlocked">True if the buddy is blocked, False otherwise.</param>
		/// <param name="variables">the buddy variables Hashtable (string keys).</param>
		public Buddy(int id, String name, bool isOnline, bool isBlocked, Hashtable variables)
		{
			this.id = id;
			this.name = name;
			this.isOnline = isOnline;
			this.isBlocked = isBlocked;
			this.variables = variables;
		}

		/// <summary>
		/// Get the buddy id
		/// </summary>
		/// <returns>buddy id</returns>
		public int GetId()
		{
			return this.id;
		}

		/// <summary>
		/// Get the buddy name
		/// </summary>
		/// <returns>buddy name</returns>
		public string GetName()
		{
			return this.name;
		}

		/// <summary>
		/// Get the buddy status, is it logged in or not
		/// </summary>
		/// <returns>True if buddy is online, False otherwise.</returns>
		public bool IsOnline()
		{
			return this.isOnline;
		}

		/// <summary>
		/// True if the buddy is blocked, False otherwise.
		/// </summary>
		public bool IsBlocked()
		{
			return this.isBlocked;
		}

		/// <summary>
		/// Gets the buddy's variables Hashtable.
		/// </summary>
		/// <returns>the buddy's variables.</returns>
		public Hashtable GetVariables()
		{
			return this.variables;
		}

		/// <summary>
		/// Gets the buddy variable <em>value</em> for the given key.
		/// </summary>
		/// <param name="key">the variable key.</param>
		/// <returns>the buddy variable <em>value</em> or <em>null</em> if not found.</returns>
		public object GetVariable(string key)
		{
			return this.variables[key];
		}

		/// <summary>
		/// Sets or updates a buddy variable value.
		/// </summary>
		/// <param name="key">key for buddy variable.</param>
		/// <param name="value">value for buddy variable.</param>
		public void SetVariable(string key, object value)
		{
			this.variables[key] = value;
		}

		/// <summary>
		/// Sets the buddy's variables.
		/// </summary>
		/// <param name="variables">a Hashtable (string keys) containing buddy's variables.</param>
		public void SetVariables(Hashtable variables)
		{
			this.variables = variables;
		}

		/// <summary>
		/// Set the blocked status for this buddy instance.
		/// </summary>
		/// <param name="status">
		/// True if blocked, False if unblocked.
		/// </param>
		public void SetBlocked(bool status)
		{
			this.isBlocked = status;
		}
	}
}
