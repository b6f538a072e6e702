== page1
Arc 1: Departure.
The colony ship drifts past the outer relays. Three pilots wake, one at a time.
-> page2
== page2
The factions aboard already disagree about where the ship should go.
Every choice you make will favour one of them.
-> page3
== page3
Listen to the bridge, read your mail, and pick your missions with care.
-> cockpit
