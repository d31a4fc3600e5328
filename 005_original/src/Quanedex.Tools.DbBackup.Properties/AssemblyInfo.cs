using System.Runtime.CompilerServices;

// The tests run the backup steps and storages, which the program keeps internal.
[assembly: InternalsVisibleTo("Program.Tests")]
