// 001's CoasterPart imports these namespaces but uses nothing from them; a namespace needs a type
// for a using directive to compile.
namespace ValdaLor.Physics
{
    internal static class PhysicsNamespace
    {
    }
}

namespace ValdaLor.AnimatedModels
{
    internal static class AnimatedModelsNamespace
    {
    }
}
