// Stand-in for SQLite4Unity3d, which is the sqlite-net library under another namespace: the game's
// "using SQLite4Unity3d;" compiles against the sqlite-net-pcl package through this global using.
global using SQLite;

namespace SQLite4Unity3d { }
