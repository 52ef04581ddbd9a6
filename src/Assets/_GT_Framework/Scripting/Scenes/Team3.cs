// Named by SceneScript_Tutorial's usings; the namespace holds nothing the game uses.
namespace Team3
{
}
