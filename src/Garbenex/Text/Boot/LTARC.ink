== arc ==
SYSTEM: New cycle. Frame LT-7 standing by.
EUROPA: The council is restless, Luna-Terra. Every faction is watching your record.
LT: Let them watch. I fly for the crew.
-> END
