/*
 * Callback that receives the Task that has ended.
 */
namespace UnityThreading
{
	public delegate void TaskEndedEventHandler(Task sender);
}
