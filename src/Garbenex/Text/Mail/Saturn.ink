== welcome
Subject: Welcome aboard, Saturn
From: Mercury, Bridge Watch
To: Saturn
The ring yards built a fine pilot. Check in with the bridge before each launch.
-> next
== supplies
Subject: Supply manifest
From: Quartermaster
To: All pilots
Rations are down to eighty percent. Please do not take more than your share.
-> cockpit
