== page1
Arc 2: Drift.
Supplies run thin and the relays fall silent.
-> page2
== page2
The factions count every favour you have done them.
-> page3
== page3
The pilots meet again in the hangar, older and more tired.
-> cockpit
