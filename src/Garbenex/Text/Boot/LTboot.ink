== boot ==
SYSTEM: Frame LT-7 waking. Pilot link established.
LT: Cold... everything is cold. Where am I?
EUROPA: Luna-Terra, you are aboard the colony ship. Your frame needs a test flight.
LT: Then let's fly.
-> LTalone
