/*
 * Declares an internal attribute that can be applied once per module and is not inherited.
 */
namespace System.Runtime.CompilerServices {
	[AttributeUsage (AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
	internal sealed partial class RefSafetyRulesAttribute : Attribute {
		/// <summary>
		/// Stores the constructor argument in Version.
		/// </summary>
		public RefSafetyRulesAttribute (int a) => this.Version = a;
	}
}
