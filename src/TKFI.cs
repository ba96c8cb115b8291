// Named only in using lines.
namespace TKFI { }
