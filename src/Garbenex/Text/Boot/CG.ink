== ending ==
SYSTEM: Council vote recorded. Cradle's Graces leads the landing.
SYSTEM: The crew comes first. The ship turns for the safest harbour.
-> CRADLESGRACES
