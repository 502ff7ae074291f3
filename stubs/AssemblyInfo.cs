// Lets the game, the example host and the tests reach the engine stand-in's internal hooks.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Game")]
[assembly: InternalsVisibleTo("Host")]
[assembly: InternalsVisibleTo("Tests")]
