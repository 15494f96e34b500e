// The stand-in's internals (Engine hooks) are shared with the SDK stand-ins compiled into the game, the host and the tests.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Game")]
[assembly: InternalsVisibleTo("Example")]
[assembly: InternalsVisibleTo("Tests")]
