insert into ht_CustomerProblems(ProID,cptype,ProTitle,ProAnswerA,ProAnswerB,ProAnswerC,ProAnswerD,ProAnswer,ProcImg)
values(1,1,'1+1=?','1','2','3','4','B','p1.png')
