== arc ==
SYSTEM: New cycle. Frame P-3 standing by.
MARS: People are talking about you in the mess hall, Pluto.
PLUTO: Good things, I hope.
-> END
