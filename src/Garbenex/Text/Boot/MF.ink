== ending ==
SYSTEM: Council vote recorded. Memorial Foundation leads the landing.
SYSTEM: Every story is kept. The colony lands carrying its whole record.
-> MEMORIALFOUNDATION
