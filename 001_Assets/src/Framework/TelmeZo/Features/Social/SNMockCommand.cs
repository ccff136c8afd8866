/*
 * A command that completes as soon as it runs and has no callback; its only effect is to advance
 * the network queue.
 */
namespace NorleTia.Social
{
	public class SNMockCommand : SNBaseCommand
	{
		public SNMockCommand()
		{
		}

		public override void Run ()
		{
			CallComplete();
		}

		protected override void OnClear ()
		{

		}

		protected override void OnComplete ()
		{

		}
	}
}
