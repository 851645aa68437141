// Stand-in for the LitJson plug-in, written from the game's calls (not the maker's code).
// The game's files only name the namespace (`using LitJson;` in seven files) and call none of its members,
// so the namespace is all that is declared here.
namespace LitJson
{
}
