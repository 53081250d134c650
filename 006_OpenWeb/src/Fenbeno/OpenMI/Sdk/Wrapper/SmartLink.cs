using System;
using OpenMI.Standard;

namespace Fenbeno.OpenMI.Sdk.Wrapper
{
	/// <summary>
	/// A link together with the engine at this end of it.
	/// </summary>
	[Serializable]
	public abstract class SmartLink
	{
		protected ILink _link;
		protected IRunEngine _engine;

		public ILink link { get { return _link; } }

		public IRunEngine Engine { get { return _engine; } }
	}
}
