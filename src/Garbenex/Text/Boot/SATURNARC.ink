== arc ==
SYSTEM: New cycle. Frame S-9 standing by.
MERCURY: The engineers want you on their side, Saturn. So does everyone else.
SATURN: I'll decide when I have the numbers.
-> END
