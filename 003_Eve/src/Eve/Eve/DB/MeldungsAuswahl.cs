/*
 * Bit flags for selecting procedures; they combine by OR, e.g. DUA|EEL = 5.
 */
using System;

namespace Eve.DB
{
[Flags]
public enum MeldungsAuswahl
{
None = 0,
DUA = 1,
BNA = 2,
EEL = 4,
AAG = 8,
BEA = 16,
ENA = 32,
ENR = 64
}
}
