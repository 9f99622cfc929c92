using System.Runtime.CompilerServices;

// The tests reach the internal REST service and senders.
[assembly: InternalsVisibleTo("Game.Tests")]
