== page1
Arc 4: Landfall.
A world turns below the ship at last.
-> page2
== page2
Who lands first, and how, is still open.
-> page3
== page3
The last missions decide what the colony becomes.
-> cockpit
