== welcome
Subject: Welcome aboard, Luna-Terra
From: Europa, Command
To: Luna-Terra
Your frame is fuelled and your first briefing is waiting in mission select.
Report to the hangar when you are ready.
-> next
== supplies
Subject: Supply manifest
From: Quartermaster
To: All pilots
Rations are down to eighty percent. Please do not take more than your share.
-> cockpit
