/*
 * When tasks get reordered: never, when added, or when executed.
 */
namespace UnityThreading
{
	public enum TaskSortingSystem
	{
		NeverReorder,
		ReorderWhenAdded,
		ReorderWhenExecuted
	}
}
