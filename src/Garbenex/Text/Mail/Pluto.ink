== welcome
Subject: Welcome aboard, Pluto
From: Mars, Flight Control
To: Pluto
The far stations sent you with high praise. Do not make me regret the hangar slot.
-> next
== supplies
Subject: Supply manifest
From: Quartermaster
To: All pilots
Rations are down to eighty percent. Please do not take more than your share.
-> cockpit
