/*
 * Contract for an object with an ID, a name, a description and a script collection, all read-only.
 */
using EVRALIX;

namespace EVRALIX.Project.Scripting
{
    public interface IScriptedObject
    {
        int ID { get; }

        string Name { get; }

        string Description { get; }

        ScriptedObjectObjectScriptCollection Scripts { get; }
    }
}
