/*
 * Common base for interop nodes, carrying a static flag set to true.
 */
namespace msclr.interop
{
	internal class context_node_base
	{
		public context_node_base()
		{
		}

		public static bool _Needs_Context = true;
	}
}
