using System;

namespace AlkaidEngine
{
    /// <summary>
    /// Marks a GameSystem whose OnUpdate GameSystemLocator schedules every frame.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class UpdateAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class LateUpdateAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class FixedUpdateAttribute : Attribute
    {
    }

    /// <summary>
    /// Init order of a GameSystem: lower runs earlier; a system without it counts as 0.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class SystemPriorityAttribute : Attribute
    {
        public int Priority { get; }

        public SystemPriorityAttribute(int priority)
        {
            Priority = priority;
        }
    }
}
