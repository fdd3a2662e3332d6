// Imported by the game scripts; the types they use live in the global namespace.
namespace GameLogicUtils
{
}
