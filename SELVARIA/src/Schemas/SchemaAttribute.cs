/*
 * Tags a Schema subclass with one jurisdiction code. Because Inherited is false, subclasses such
 * as Alberta and Manitoba each carry their own tag.
 */
using System;

namespace SELVARIA.Schemas
{
	[AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
	internal sealed class SchemaAttribute : Attribute
	{
		private string _jc;

		public SchemaAttribute(string jc)
		{
			JC = jc;
		}

		public string JC
		{
			get { return _jc; }
			// The private setter fixes the code at construction.
			private set { _jc = value; }
		}
	}
}
