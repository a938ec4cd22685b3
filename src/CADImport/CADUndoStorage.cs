/*
 * Collects undo records. Each AddCommand call appends one record holding the operation and every
 * entity passed. The single-entity overload first wraps its entity in a one-item collection, so
 * one call always yields exactly one record.
 */
using System;
using System.Collections.Generic;
using CADImport.Professional;

namespace CADImport
{
	/// <summary>
	/// The undo records of a drawing, newest last.
	/// </summary>
	public class CADUndoStorage
	{
		private readonly List<RedoClass> commands = new List<RedoClass>();

		internal List<RedoClass> Commands
		{
			get { return commands; }
		}

		public void AddCommand(CADEntityCollection entities, Operation operation)
		{
			RedoClass command = new RedoClass();
			command.operation = operation;
			foreach (CADEntity entity in entities)
				command.AddEntityToCollect(entity);
			commands.Add(command);
		}

		public void AddCommand(CADEntity entity, Operation operation)
		{
			CADEntityCollection entities = new CADEntityCollection();
			entities.Add(entity);
			AddCommand(entities, operation);
		}
	}
}
